/*
 * Shows an exception in an error message box with the caller's title: the innermost exception's
 * message, then the stack trace of the exception passed in rather than of the inner one.
 */
using System.Windows.Forms;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Дополнительные методы.
    /// </summary>
    internal static class ExtensionMethods
    {
        public static void DisplayException(this System.Exception ex, string messageBoxTitle)
        {
            MessageBox.Show(ex.GetBaseException().Message
                                            + "\n\n" + ex.StackTrace,
                                        messageBoxTitle,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
