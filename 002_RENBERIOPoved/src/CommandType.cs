namespace RENBERIO.Poved
{
    /// <summary>
    /// Вид команды.
    /// </summary>
    internal enum CommandType
    {
        /// <summary>
        /// Отправка документа ПОВЭД в СФР/ФСС.
        /// </summary>
        Send,

        /// <summary>
        /// Получение сведений о документообороте с СФР/ФСС.
        /// </summary>
        Receive
    }
}
