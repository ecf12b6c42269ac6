using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace RENBERIO.Poved
{
    /// <summary>
    /// COM класс для вызова из учетной программы: отправка документа ПОВЭД и получение результата его обработки.
    /// </summary>
    [ComVisible(true)]
    [Guid("7237029F-0AFB-4A7E-911F-7310B17425FC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("RENBERIO.Poved.PovedComClient")]
    public class PovedComClient : IPovedComClient
    {
        public void Send(string periodFullName, string fssRegNumber, string povedDocumentPath, out int outResultState,
            out string outMessage, out string outRequestId, out string outFssGate)
        {
            PovedSettings.CommandTypeValue = CommandType.Send;
            PovedSettings.PeriodFullName = periodFullName;
            PovedSettings.FssRegNumber = fssRegNumber;
            PovedSettings.PovedDocumentPath = povedDocumentPath;
            ShowMainForm();

            outResultState = PovedSettings.OutResultState;
            outMessage = PovedSettings.OutMessage;
            outRequestId = PovedSettings.OutRequestId;
            outFssGate = PovedSettings.OutFssGate;
        }

        public void Receive(string requestId, string fssGate, string fssRegNumber, out int outResultState,
            out string outRequestStatus, out string outMessage, out string outRequestId, out string outFssGate)
        {
            PovedSettings.CommandTypeValue = CommandType.Receive;
            PovedSettings.RequestId = requestId;
            PovedSettings.FssGate = fssGate;
            PovedSettings.FssRegNumber = fssRegNumber;
            ShowMainForm();

            outResultState = PovedSettings.OutResultState;
            outRequestStatus = PovedSettings.OutRequestStatus;
            outMessage = PovedSettings.OutMessage;
            outRequestId = PovedSettings.OutRequestId;
            outFssGate = PovedSettings.OutFssGate;
        }

        public void Ping(string msg)
        {
            MessageBox.Show(msg, Constants.Title);
        }

        public string Test()
        {
            return Constants.Title + " " + GetType().Assembly.GetName().Version;
        }

        /// <summary>
        /// Открыть окно формы; результат, если окно закрыто без выполнения команды, - ошибка без описания.
        /// </summary>
        private static void ShowMainForm()
        {
            PovedSettings.OutResultState = -1;
            PovedSettings.OutMessage = string.Empty;
            PovedSettings.OutRequestId = string.Empty;
            PovedSettings.OutFssGate = string.Empty;
            PovedSettings.OutRequestStatus = string.Empty;

            // The form calls the gateway synchronously on its own thread. Under Mono the web client posts its
            // continuations to the thread's SynchronizationContext, so with the Windows Forms one the call would wait
            // for the thread it blocks until the timeout: the form runs without it.
            SynchronizationContext previousContext = SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.ShowDialog();
                }
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
        }
    }
}
