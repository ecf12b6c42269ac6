using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace RENBERIO.Poved.OkvedConfirm
{
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class systemInfo
    {
        [XmlElementAttribute(Order = 0)]
        public string specVersion { get; set; }

        [XmlElementAttribute(Order = 1)]
        public string software { get; set; }

        [XmlElementAttribute(Order = 2)]
        public string softwareVersion { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class okvedConfirmRequestType
    {
        [XmlElementAttribute(Order = 0)]
        public systemInfo systemInfo { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class okvedConfirmResponseType
    {
        [XmlElementAttribute(Order = 0)]
        public string requestId { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class getResultByIdRequest
    {
        [XmlElementAttribute(Order = 0)]
        public string requestId { get; set; }

        [XmlElementAttribute(Order = 1)]
        public systemInfo systemInfo { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class requestResultInfo
    {
        [XmlElementAttribute(Order = 0)]
        public string requestId { get; set; }

        [XmlElementAttribute(Order = 1)]
        public enumRequestStatus requestStatus { get; set; }

        [XmlElementAttribute(Order = 2)]
        public DateTime crDate { get; set; }

        [XmlElementAttribute(Order = 3)]
        public processingResultInfo processingResult { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class processingResultInfo
    {
        [XmlElementAttribute("results", Order = 0)]
        public resultMessage[] results { get; set; }

        [XmlElementAttribute("claimStatusInfo", Order = 1)]
        public claimStatusRecord[] claimStatusInfo { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class resultMessage
    {
        [XmlElementAttribute(Order = 0)]
        public string code { get; set; }

        [XmlElementAttribute(Order = 1)]
        public string message { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
    public class claimStatusRecord
    {
        [XmlElementAttribute(Order = 0)]
        public DateTime createDate { get; set; }

        [XmlElementAttribute(Order = 1)]
        public enumOKVEDStatus status { get; set; }

        [XmlElementAttribute(Order = 2)]
        public string reason { get; set; }
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/fault/v01")]
    public class DigitalSignFaultType
    {
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/fault/v01")]
    public class InternalFaultType
    {
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/fault/v01")]
    public class EncryptionFaultType
    {
    }

    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.fss.ru/integration/types/fault/v01")]
    public class OvedBusinessFaultType
    {
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class okvedConfirmRequest
    {
        [MessageBodyMemberAttribute(Name = "okvedConfirmRequest", Namespace = "http://ws.fss.ru/services/okvedconfirm", Order = 0)]
        [XmlElementAttribute("okvedConfirmRequest", Namespace = "http://ws.fss.ru/services/okvedconfirm")]
        public okvedConfirmRequestType okvedConfirmRequest1;

        public okvedConfirmRequest()
        {
        }

        public okvedConfirmRequest(okvedConfirmRequestType okvedConfirmRequest1)
        {
            this.okvedConfirmRequest1 = okvedConfirmRequest1;
        }
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class okvedConfirmResponse
    {
        [MessageBodyMemberAttribute(Name = "okvedConfirmResponse", Namespace = "http://ws.fss.ru/services/okvedconfirm", Order = 0)]
        [XmlElementAttribute("okvedConfirmResponse", Namespace = "http://ws.fss.ru/services/okvedconfirm")]
        public okvedConfirmResponseType okvedConfirmResponse1;
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class getResultByIdRequest1
    {
        [MessageBodyMemberAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm", Order = 0)]
        [XmlElementAttribute(Namespace = "http://ws.fss.ru/services/okvedconfirm")]
        public getResultByIdRequest getResultByIdRequest;

        public getResultByIdRequest1()
        {
        }

        public getResultByIdRequest1(getResultByIdRequest getResultByIdRequest)
        {
            this.getResultByIdRequest = getResultByIdRequest;
        }
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class getResultByIdResponse
    {
        [MessageBodyMemberAttribute(Name = "getResultByIdResponse", Namespace = "http://ws.fss.ru/services/okvedconfirm", Order = 0)]
        [XmlElementAttribute("getResultByIdResponse", Namespace = "http://ws.fss.ru/services/okvedconfirm")]
        public requestResultInfo getResultByIdResponse1;
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class getStateRequest
    {
    }

    [MessageContractAttribute(IsWrapped = false)]
    public class getStateResponse
    {
    }

    internal class OkvedConfirmOpenServiceClient : ClientBase<OkvedConfirmOpenService>, OkvedConfirmOpenService
    {
        public OkvedConfirmOpenServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public okvedConfirmResponse confirmOkved(okvedConfirmRequest request)
        {
            return Channel.confirmOkved(request);
        }

        public Task<okvedConfirmResponse> confirmOkvedAsync(okvedConfirmRequest request)
        {
            return Channel.confirmOkvedAsync(request);
        }

        public getResultByIdResponse getResultById(getResultByIdRequest1 request)
        {
            return Channel.getResultById(request);
        }

        public Task<getResultByIdResponse> getResultByIdAsync(getResultByIdRequest1 request)
        {
            return Channel.getResultByIdAsync(request);
        }

        public getStateResponse getState(getStateRequest request)
        {
            return Channel.getState(request);
        }

        public Task<getStateResponse> getStateAsync(getStateRequest request)
        {
            return Channel.getStateAsync(request);
        }
    }
}
