/*
 * Lists the states a sent document or request can reach, each pinned to an explicit integer so the
 * numbers stay fixed whatever the member order; members with a Description attribute carry a
 * display text.
 */
using System.ComponentModel;

namespace RENBERIO.Poved
{
    internal enum DocumentFssStatus
    {
        [Description("Нет данных о документообороте")]
        NotSent = 0,

        /// <summary>
        /// Sent is 9, Received is -1 and NotReceived is -11, so these values stay outside the 1–4
        /// and 101-and-up ranges.
        /// </summary>
        [Description("Отправлен, но ни разу не получал сведения о документообороте")]
        Sent = 9,

        Received = -1,

        [Description("Документ не найден на сервере СФР/ФСС")]
        NotReceived = -11,

        /// <summary>
        /// Each check stage pairs a success code n with an error code 10n+1, e.g. SignOK 1 and
        /// SignError 11.
        /// </summary>
        SignOK = 1,
        SignError = 11,
        FormatOK = 2,
        FormatError = 21,
        LogicOK = 3,
        LogicError = 31,
        Success = 4,
        SuccessNoTicket = 41,

        /// <summary>
        /// Codes 101–106 follow enumRequestStatus order; 120–124 follow enumOKVEDStatus order.
        /// </summary>
        [Description("Сообщение зарегистрировано")]
        ReqRegistered = 101,

        [Description("Сообщение готово к обработке")]
        ReqReadyToProcess = 102,

        [Description("Обрабатывается")]
        ReqProcessing = 103,

        [Description("Сообщение успешно обработано")]
        ReqProcessed = 104,

        [Description("Ошибка обработки сообщения")]
        ReqProcessingError = 105,

        [Description("Запрос не найден")]
        ReqNotFound = 106,

        [Description("Заявление создано")]
        OkvedRegistered = 120,

        [Description("Заявление исполнено: ОВЭД подтвержден")]
        OkvedConfirmed = 121,

        [Description("Заявление на подтверждение ОВЭД отменено")]
        OkvedCanceled = 122,

        [Description("Заявление исполнено: ОВЭД не подтвержден")]
        OkvedRejected = 123,

        [Description("Заявление отправлено: ОВЭД еще не подтвержден")]
        OkvedSend = 124,
    }
}
