namespace RENBERIO.Poved
{
    /// <summary>
    /// Настройки формирования документов для фонда.
    /// </summary>
    internal class PovedSettings
    {
        /// <summary>
        /// Вид команды
        /// </summary>
        public static CommandType CommandTypeValue { get; set; }

        /// <summary>
        /// Отчетный период документа (в полном формате).
        /// </summary>
        public static string PeriodFullName { get; set; }
        
        /// <summary>
        /// Регистрационный номер филиала в ФСС
        /// </summary>
        public static string FssRegNumber { get; set; }
        
        /// <summary>
        /// Путь к формируемому документу для отправки в ФСС.
        /// </summary>
        public static string PovedDocumentPath { get; set; }

        /// <summary>
        /// Путь к файлу с даннымы об истории успешно отправленных докуметов.
        /// </summary>
        public static string InputFilePath { get; set; }

        /// <summary>
        /// Идентификатор ранее отправленного запроса для получения его статуса
        /// </summary>
        public static string RequestId { get; set; }

        /// <summary>
        /// Используемый шлюз СФР/ФСС
        /// </summary>
        public static string FssGate { get; set; }

        /// <summary>
        /// Результат выполнения
        /// </summary>
        public static int OutResultState { get; internal set; }

        /// <summary>
        /// Текстовое описание результат выполнения
        /// </summary>
        public static string OutMessage { get; internal set; }

        /// <summary>
        /// Идентификатор выполненного запроса
        /// </summary>
        public static string OutRequestId { get; internal set; }

        /// <summary>
        /// Шлюз документооборота СФР/ФСС
        /// </summary>
        public static string OutFssGate { get; internal set; }

        /// <summary>
        /// Получить статус выполнения запроса
        /// </summary>
        public static string OutRequestStatus { get; internal set; }
    }
}
