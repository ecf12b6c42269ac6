using System;
using System.IO;
using RENBERIO.Poved;

namespace PovedExample
{
    /// <summary>
    /// Пример вызывающей программы: отправка документа ПОВЭД и получение результата через COM класс.
    /// PovedExample.exe [период] [регистрационный номер в СФР/ФСС]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string period = args.Length > 0 ? args[0] : "2025 год";
            string fssRegNumber = args.Length > 1 ? args[1] : "7701234567";
            string document = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "poved.xml");

            IPovedComClient client = new PovedComClient();
            Console.WriteLine("Test: " + client.Test());

            client.Send(period, fssRegNumber, document, out int resultState, out string message, out string requestId,
                out string fssGate);
            Console.WriteLine("Send: outResultState={0} outMessage={1} outRequestId={2} outFssGate={3}",
                resultState, message, requestId, fssGate);
            if (string.IsNullOrEmpty(requestId))
            {
                return;
            }

            client.Receive(requestId, fssGate, fssRegNumber, out resultState, out string requestStatus, out message,
                out requestId, out fssGate);
            Console.WriteLine("Receive: outResultState={0} outRequestStatus={1} outRequestId={2} outFssGate={3}",
                resultState, requestStatus, requestId, fssGate);
            Console.WriteLine("outMessage:");
            Console.WriteLine(message);
        }
    }
}
