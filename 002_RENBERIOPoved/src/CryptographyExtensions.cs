using System;
using System.Security.Cryptography.X509Certificates;

namespace CryptographyExtensions
{
    /// <summary>
    /// Поиск сертификатов в хранилищах текущего пользователя.
    /// </summary>
    internal static class CertificateStore
    {
        /// <summary>
        /// Найти сертификат по серийному номеру.
        /// </summary>
        public static X509Certificate2 FindBySerialNumber(StoreName storeName, string serialNumber)
        {
            X509Store store = new X509Store(storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection found =
                    store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber ?? string.Empty, false);
                if (found.Count == 0)
                {
                    throw new Exception(string.Format("Сертификат с серийным номером {0} не найден в хранилище {1}.",
                        serialNumber, storeName));
                }
                return found[0];
            }
            finally
            {
                store.Close();
            }
        }
    }
}
