namespace RENBERIO.Poved
{
    /// <summary>
    /// Константы приложения.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Заголовок приложения.
        /// </summary>
        public const string Title = "Подтверждение ОВЭД";

        /// <summary>
        /// Боевой шлюз документооборота СФР/ФСС.
        /// </summary>
        public const string FssRealGate = "docs.fss.ru";

        /// <summary>
        /// Тестовый шлюз документооборота СФР/ФСС.
        /// </summary>
        public const string FssTestGate = "docs-test.fss.ru";
    }
}
