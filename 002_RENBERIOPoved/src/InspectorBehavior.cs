/*
 * Attaches one MessageInspector to a WCF client endpoint and passes it the request data set on
 * this behavior: the main file content, the registration number, both certificate serials and the
 * work files folder. The other IEndpointBehavior members do nothing.
 */
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Класс для внедрения модифицированного сообщения при отправке формируемых запросов к сервисному документообороту.
    /// </summary>
    internal class InspectorBehavior : IEndpointBehavior
    {
        readonly MessageInspector _messageInspector = new MessageInspector();

        public XmlDocument MainFileContent { get; set; }

        public string FssRegNum { get; set; }

        public string MyCertSerial { get; set; }

        public string FssCertSerial { get; set; }

        public string WorkFilesPath { get; set; }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        /// <summary>
        /// The values are copied into the inspector when WCF applies the behavior to the client
        /// runtime. The properties must therefore be set before then, and reassigning them
        /// afterwards does not reach the inspector.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            _messageInspector.MainFileContent = MainFileContent;
            _messageInspector.FssRegNum = FssRegNum;
            _messageInspector.MyCertSerial = MyCertSerial;
            _messageInspector.FssCertSerial = FssCertSerial;
            _messageInspector.WorkFilesPath = WorkFilesPath;
            clientRuntime.MessageInspectors.Add(_messageInspector);
        }
    }
}
