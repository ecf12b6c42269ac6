using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;
using CryptographyExtensions;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Инспектор сообщений: подписывает и шифрует запросы к шлюзу СФР/ФСС, расшифровывает ответы.
    /// </summary>
    internal class MessageInspector : IClientMessageInspector
    {
        public XmlDocument MainFileContent { get; set; }

        public string FssRegNum { get; set; }

        public string MyCertSerial { get; set; }

        public string FssCertSerial { get; set; }

        public string WorkFilesPath { get; set; }

        /// <summary>
        /// Формирует запрос по шаблону, подписывает его сертификатом отправителя и шифрует для сертификата шлюза.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            X509Certificate2 myCert = CertificateStore.FindBySerialNumber(StoreName.My, MyCertSerial);
            X509Certificate2 fssCert = CertificateStore.FindBySerialNumber(StoreName.AddressBook, FssCertSerial);

            // тело запроса, сформированное клиентом сервиса
            XmlDocument body = new XmlDocument();
            using (XmlDictionaryReader reader = request.GetReaderAtBodyContents())
            {
                body.Load(reader);
            }
            // документ ПОВЭД передается в теле запроса
            if (MainFileContent != null && MainFileContent.DocumentElement != null)
            {
                body.DocumentElement.AppendChild(body.ImportNode(MainFileContent.DocumentElement, true));
            }

            OkvedSoapHelper helper = new OkvedSoapHelper();
            XmlDocument signedRequest = helper.CreateSignedRequest(body.DocumentElement, FssRegNum, myCert);
            SaveWorkFile("request.xml", signedRequest.OuterXml);
            XmlDocument encryptedRequest = helper.EncryptRequest(signedRequest, fssCert, myCert);
            SaveWorkFile("request_encrypted.xml", encryptedRequest.OuterXml);

            Message message = Message.CreateMessage(XmlReader.Create(new StringReader(encryptedRequest.OuterXml)),
                int.MaxValue, request.Version);
            message.Headers.Action = request.Headers.Action;
            message.Properties.CopyProperties(request.Properties);
            request = message;
            return myCert;
        }

        /// <summary>
        /// Расшифровывает ответ шлюза сертификатом отправителя.
        /// </summary>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // незашифрованная ошибка шлюза передается клиенту как есть
            if (reply.IsFault)
            {
                return;
            }

            StringBuilder encryptedReply = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(encryptedReply))
            {
                reply.WriteMessage(writer);
            }
            SaveWorkFile("response_encrypted.xml", encryptedReply.ToString());
            string decryptedReply = FssSoapHelperBase.Decrypt(encryptedReply.ToString(), (X509Certificate2)correlationState);
            SaveWorkFile("response.xml", decryptedReply);

            Message message = Message.CreateMessage(XmlReader.Create(new StringReader(decryptedReply)),
                int.MaxValue, reply.Version);
            // Ошибка, пришедшая в зашифрованном ответе, видна только после расшифрования
            if (message.IsFault)
            {
                throw new FaultException(MessageFault.CreateFault(message, int.MaxValue), message.Headers.Action);
            }
            message.Properties.CopyProperties(reply.Properties);
            reply = message;
        }

        private void SaveWorkFile(string fileName, string content)
        {
            if (string.IsNullOrWhiteSpace(WorkFilesPath))
            {
                return;
            }
            Directory.CreateDirectory(WorkFilesPath);
            File.WriteAllText(Path.Combine(WorkFilesPath, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff_") + fileName), content);
        }

        /// <summary>
        /// Формирование SOAP сообщений сервиса подтверждения ОВЭД.
        /// </summary>
        private class OkvedSoapHelper : FssSoapHelperBase
        {
            private const string ActorTemplate = "http://eln.fss.ru/actor/okvedconfirm/{0}";

            public override string SignKeyReferenceUriTemplate
            {
                get { return "#" + ActorTemplate; }
            }

            protected override string GetSecurityActor(string fssRegNumber)
            {
                return string.Format(ActorTemplate, fssRegNumber);
            }

            protected override string GetDataReferenceUri(string fssRegNumber)
            {
                return "#OKVED_" + fssRegNumber;
            }

            protected override XmlDocument GetEncryptedRequestTemplate()
            {
                return LoadTemplateFromResource("RENBERIO.Poved.Templates.OkvedEncryptedRequest.xml");
            }

            /// <summary>
            /// Сформировать подписанный запрос с указанным телом.
            /// </summary>
            public XmlDocument CreateSignedRequest(XmlElement body, string fssRegNumber, X509Certificate2 myCert)
            {
                XmlDocument request = LoadTemplateFromResource("RENBERIO.Poved.Templates.OkvedRequest.xml");
                XmlElement bodyElement = (XmlElement)request.GetElementsByTagName("Body", XmlNs.Soapenv)[0];
                bodyElement.SetAttribute("Id", XmlNs.Wsu, GetDataReferenceUri(fssRegNumber).Substring(1));
                bodyElement.AppendChild(request.ImportNode(body, true));
                Sign(request, myCert, fssRegNumber);
                return request;
            }

            public XmlDocument EncryptRequest(XmlDocument request, X509Certificate2 fssCert, X509Certificate2 myCert)
            {
                return Encrypt(request, fssCert, myCert);
            }
        }
    }
}
