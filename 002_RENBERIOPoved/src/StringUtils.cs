using System.Text.RegularExpressions;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Класс для работы со строками.
    /// </summary>
    internal class StringUtils
    {
        //Очистка номера сертификата
        private static string ClearHexString(string sslCertificateSerialNumber)
        {
            // Drops every character that is not a hex digit and uppercases the rest, e.g. "0a
            // 1b:2C" becomes "0A1B2C".
            Regex clear = new Regex("[^a-fA-F0-9]");
            return clear.Replace(sslCertificateSerialNumber, string.Empty).ToUpper();
        }

        /// <summary>
        /// Обрезать строку в 1000
        /// </summary>
        public static string TrimTo1000(string msg)
        {
            string res = msg;
            // Null, empty and whitespace input comes back unchanged; length is counted in UTF-16
            // units.
            if (!string.IsNullOrWhiteSpace(res) && res.Length > 1000)
            {
                res = res.Substring(0, 1000);
            }
            return res;
        }
    }
}
