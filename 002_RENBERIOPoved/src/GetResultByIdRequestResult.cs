/*
 * Wraps the service reply to a get-result-by-id request and turns it into an application status
 * and a readable report. The status comes from the last entry of the claim status history when
 * that history is non-empty, and from the request status otherwise. ToString builds multi-line
 * text with the request fields, any processing messages and the full status history, using the
 * Russian labels held here. Success and Error are plain holders filled by the caller.
 */
using System;
using System.Linq;
using System.Text;
using RENBERIO.Poved.OkvedConfirm;

namespace RENBERIO.Poved
{
    internal class GetResultByIdRequestResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public getResultByIdResponse Response { get; set; }

        /// <summary>
        /// Response and its processingResult must be set. Only the last history entry in list order
        /// counts, so a history of REGISTERED then CONFIRMED gives OkvedConfirmed. A null or empty
        /// history falls back to OkvedConfirmService.ConvertRequestStatusEnum on the request
        /// status.
        /// </summary>
        public DocumentFssStatus GetFssStatus()
        {
            if (Response.getResultByIdResponse1.processingResult.claimStatusInfo != null && 
                    Response.getResultByIdResponse1.processingResult.claimStatusInfo.Any())
            {
                return ConvertFssStatus(Response.getResultByIdResponse1.processingResult.claimStatusInfo.Last().status);
            }
            return OkvedConfirmService.ConvertRequestStatusEnum(Response.getResultByIdResponse1.requestStatus);
        }

        /// <summary>
        /// Chooses its source the same way as GetFssStatus but returns the raw enum name, such as
        /// CONFIRMED, instead of the mapped application status.
        /// </summary>
        public string GetRawFssStatus()
        {
            if (Response.getResultByIdResponse1.processingResult.claimStatusInfo != null &&
                    Response.getResultByIdResponse1.processingResult.claimStatusInfo.Any())
            {
                return Response.getResultByIdResponse1.processingResult.
                    claimStatusInfo.Last().status.ToString();
            }
            return Response.getResultByIdResponse1.requestStatus.ToString();
        }

        /// <summary>
        /// Maps each of the five known claim statuses one to one. Any other value throws
        /// ArgumentOutOfRangeException instead of returning some status.
        /// </summary>
        private static DocumentFssStatus ConvertFssStatus(enumOKVEDStatus status)
        {
            switch (status)
            {
                case enumOKVEDStatus.REGISTERED:
                    return DocumentFssStatus.OkvedRegistered;
                case enumOKVEDStatus.CONFIRMED:
                    return DocumentFssStatus.OkvedConfirmed;
                case enumOKVEDStatus.CANCELED:
                    return DocumentFssStatus.OkvedCanceled;
                case enumOKVEDStatus.REJECTED:
                    return DocumentFssStatus.OkvedRejected;
                case enumOKVEDStatus.SEND:
                    return DocumentFssStatus.OkvedSend;
                default:
                    throw new ArgumentOutOfRangeException("Неизвестный статус обработки заявления.", status, null);
            }
        }

        public override string ToString()
        {
            // A missing Response gives an empty string, whereas the two status methods need
            // Response to be set.
            if (Response == null) return string.Empty;
            var info = Response.getResultByIdResponse1;
            StringBuilder sb = new StringBuilder(100);
            sb.AppendLine("Идентификатор запроса: " + info.requestId);
            sb.AppendLine("Статус обработки запроса: " + GetEnumDescript(info.requestStatus));
            // Dates are written as day, month, four-digit year and 24-hour time to the second.
            sb.AppendFormat("Дата отправки запроса: {0}", info.crDate.ToString("dd.MM.yyyy HH:mm:ss")).
                AppendLine();
            // Each block is added only when its list exists and has entries, and is framed by
            // blank lines. Every message line is indented four spaces and reads as code, dash,
            // message.
            if (info.processingResult.results != null && info.processingResult.results.Any())
            {
                sb.AppendLine();
                sb.AppendLine("Перечень сообщений по результату обработки запроса:");
                sb.AppendLine();
                foreach (var result in info.processingResult.results)
                {
                    sb.AppendFormat("    {0}  -  {1}", result.code, Translate(result.message));
                    sb.AppendLine();
                }
            }
            if (info.processingResult.claimStatusInfo != null && info.processingResult.claimStatusInfo.Any())
            {
                sb.AppendLine();
                sb.AppendLine("История смены статусов заявления:");
                sb.AppendLine();
                foreach (var statusRecord in info.processingResult.claimStatusInfo)
                {
                    sb.Append("    Дата: ").AppendLine(statusRecord.createDate.ToString("dd.MM.yyyy HH:mm:ss"));
                    sb.Append("    Статус: ").AppendLine(GetEnumDescript(statusRecord.status));
                    // The rejection reason line is written only when the reason holds non-blank
                    // text.
                    if (!string.IsNullOrWhiteSpace(statusRecord.reason))
                    {
                        sb.Append("    Причина отклонения заявления: ").AppendLine(statusRecord.reason);
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        private static string Translate(string message)
        {
            // Upper-casing makes the match case-insensitive for this one message. Any other text
            // passes through unchanged.
            if (message.ToUpper() == "VALID_SIGNATURE ЭП ДЕЙСТВИТЕЛЬНА")
            {
                return "VALID_SIGNATURE электронная подпись Заявления действительна";
            }
            return message;
        }

        /// <summary>
        /// An unknown request status still produces text with the raw value appended. The claim
        /// status overload below returns fixed text without the value.
        /// </summary>
        private static string GetEnumDescript(enumRequestStatus requestStatus)
        {
            switch (requestStatus)
            {
                case enumRequestStatus.REGISTERED:
                    return "Сообщение зарегистрировано";
                case enumRequestStatus.READY_TO_PROCESS:
                    return "Сообщение готово к обработке";
                case enumRequestStatus.PROCESSING:
                    return "Обрабатывается";
                case enumRequestStatus.PROCESSED:
                    return "Сообщение успешно обработано";
                case enumRequestStatus.PROCESSING_ERROR:
                    return "Ошибка обработки сообщения";
                case enumRequestStatus.NOTFOUND:
                    return "Запрос не найден";
                default:
                    return "Неизвестный статус обработки сообщения. " + requestStatus;

            }
        }

        private static string GetEnumDescript(enumOKVEDStatus claimStatus)
        {
            switch (claimStatus)
            {
                case enumOKVEDStatus.REGISTERED:
                    return "Заявление зарегистрировано в СФР/ФСС";
                case enumOKVEDStatus.CONFIRMED:
                    return "Заявление исполнено: ОВЭД подтвержден";
                case enumOKVEDStatus.CANCELED:
                    return "Заявление на подтверждение ОВЭД отменено";
                case enumOKVEDStatus.REJECTED:
                    return "Заявление отклонено: ОВЭД не подтвержден";
                case enumOKVEDStatus.SEND:
                    return "Заявление отправлено в СФР/ФСС";
                default:
                    return "Неизвестный статус обработки заявления";

            }
        }
    }

}
