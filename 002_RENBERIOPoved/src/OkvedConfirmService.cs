using System;
using System.IO;
using System.Xml;
using NLog;
using RENBERIO.Poved.OkvedConfirm;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Результат отправки документа ПОВЭД в СФР/ФСС.
    /// </summary>
    internal class SendOkvedConfirmResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Идентификатор запроса, присвоенный шлюзом СФР/ФСС.
        /// </summary>
        public string TransportId { get; set; }
    }

    /// <summary>
    /// Сервис подтверждения основного вида экономической деятельности в СФР/ФСС.
    /// </summary>
    internal class OkvedConfirmService
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Отправить документ ПОВЭД на шлюз СФР/ФСС.
        /// </summary>
        public SendOkvedConfirmResult SendOkvedConfirm(byte[] document, string periodFullName, string fssRegNumber,
            bool isProdGate, string senderCertSerial, string receiverCertSerial)
        {
            try
            {
                XmlDocument mainFileContent = new XmlDocument();
                using (MemoryStream stream = new MemoryStream(document))
                {
                    mainFileContent.Load(stream);
                }

                var client = new OkvedConfirmOpenServiceClient(isProdGate ? "OkvedconfirmGatewayServiceServicePort" : "TestOkvedconfirmGatewayServiceServicePort");
                var inspector = new InspectorBehavior
                {
                    MainFileContent = mainFileContent,
                    MyCertSerial = senderCertSerial,
                    FssCertSerial = receiverCertSerial,
                    FssRegNum = fssRegNumber,
                    WorkFilesPath = LocalSettings.Instance.OkvedSaveWorkFiles ? LocalSettings.Instance.OkvedWorkFilesPath : null
                };
                client.Endpoint.Behaviors.Add(inspector);

                okvedConfirmResponse response = client.confirmOkved(new okvedConfirmRequest(new okvedConfirmRequestType
                {
                    systemInfo = new systemInfo
                    {
                        specVersion = "1.2",
                        software = "Баланс-2W",
                        softwareVersion = GetType().Assembly.GetName().Version.ToString()
                    }
                }));

                if (response == null || response.okvedConfirmResponse1 == null ||
                    string.IsNullOrWhiteSpace(response.okvedConfirmResponse1.requestId))
                {
                    return new SendOkvedConfirmResult
                    {
                        Success = false,
                        Error = "Ответ на запрос не содержит идентификатора запроса."
                    };
                }

                return new SendOkvedConfirmResult
                {
                    Success = true,
                    TransportId = response.okvedConfirmResponse1.requestId
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Отправка документа ПОВЭД за " + periodFullName);
                var errorText = string.Empty;
                if (ex.InnerException != null)
                {
                    errorText += StringUtils.TrimTo1000(ex.InnerException.Message) + Environment.NewLine + Environment.NewLine;
                }
                errorText += StringUtils.TrimTo1000(ex.Message);
                return new SendOkvedConfirmResult
                {
                    Success = false,
                    Error = errorText
                };
            }
        }

        /// <summary>
        /// Преобразовать статус обработки запроса в статус документооборота.
        /// </summary>
        public static DocumentFssStatus ConvertRequestStatusEnum(enumRequestStatus status)
        {
            switch (status)
            {
                case enumRequestStatus.REGISTERED:
                    return DocumentFssStatus.ReqRegistered;
                case enumRequestStatus.READY_TO_PROCESS:
                    return DocumentFssStatus.ReqReadyToProcess;
                case enumRequestStatus.PROCESSING:
                    return DocumentFssStatus.ReqProcessing;
                case enumRequestStatus.PROCESSED:
                    return DocumentFssStatus.ReqProcessed;
                case enumRequestStatus.PROCESSING_ERROR:
                    return DocumentFssStatus.ReqProcessingError;
                case enumRequestStatus.NOTFOUND:
                    return DocumentFssStatus.ReqNotFound;
                default:
                    throw new ArgumentOutOfRangeException("Неизвестный статус обработки запроса.", status, null);
            }
        }
    }
}
