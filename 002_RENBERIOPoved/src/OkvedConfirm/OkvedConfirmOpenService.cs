using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RENBERIO.Poved.OkvedConfirm
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/dic/fault/v01")]
    public enum FaultCodeType
    {

        E_0000,

        E_0100,

        E_0200,

        [XmlEnumAttribute("E_0200")]
        E_02001,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/oved/fault/v01")]
    public enum OvedFaultCodeType
    {

        E_OVED_0010,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public enum enumOKVEDStatus
    {

        REGISTERED,

        CONFIRMED,

        CANCELED,

        REJECTED,

        SEND,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public enum enumRequestStatus
    {

        REGISTERED,

        READY_TO_PROCESS,

        PROCESSING,

        PROCESSED,

        PROCESSING_ERROR,

        NOTFOUND,
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw", ConfigurationName="OkvedConfirm.OkvedConfirmOpenService")]
    internal interface OkvedConfirmOpenService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/okvedCo" +
            "nfirmRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/okvedCo" +
            "nfirmResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DigitalSignFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="DigitalSignFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.FaultContractAttribute(typeof(InternalFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="InternalFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        okvedConfirmResponse confirmOkved(okvedConfirmRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/okvedCo" +
            "nfirmRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/okvedCo" +
            "nfirmResponse")]
        System.Threading.Tasks.Task<okvedConfirmResponse> confirmOkvedAsync(okvedConfirmRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getRes" +
            "ultByIdRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getRes" +
            "ultByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncryptionFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="EncryptionFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.FaultContractAttribute(typeof(OvedBusinessFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="OvedBusinessFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.FaultContractAttribute(typeof(InternalFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="InternalFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.FaultContractAttribute(typeof(DigitalSignFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="DigitalSignFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getResultByIdResponse getResultById(getResultByIdRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getRes" +
            "ultByIdRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getRes" +
            "ultByIdResponse")]
        System.Threading.Tasks.Task<getResultByIdResponse> getResultByIdAsync(getResultByIdRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getSta" +
            "teRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getSta" +
            "teResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(InternalFaultType), Action="http://www.w3.org/2005/08/addressing/soap/fault", Name="InternalFault", Namespace="http://www.fss.ru/integration/types/fault/v01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getStateResponse getState(getStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getSta" +
            "teRequest", ReplyAction="http://gtw.ws.fss.ru/openservice/okvedconfirmgtw/OkvedConfirmOpenService/getSta" +
            "teResponse")]
        System.Threading.Tasks.Task<getStateResponse> getStateAsync(getStateRequest request);
    }
}
