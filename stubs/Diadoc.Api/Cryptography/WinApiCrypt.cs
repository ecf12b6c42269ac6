// Stand-in for the Diadoc SDK's WinApiCrypt: certificates from Mono's X509 stores, CMS signing and decryption.
// Not the maker's code.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Diadoc.Api.Cryptography
{
    public class WinApiCrypt
    {
        private static X509Certificate2Collection StoreCertificates(bool useLocalSystemStorage)
        {
            var store = new X509Store(StoreName.My, useLocalSystemStorage ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                return store.Certificates;
            }
            catch (CryptographicException)
            {
                return new X509Certificate2Collection();
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>Certificates of the personal store (My) of the current user or of the local machine.</summary>
        public List<X509Certificate2> GetPersonalCertificates(bool onlyWithPrivateKey, bool useLocalSystemStorage)
        {
            var list = new List<X509Certificate2>();
            foreach (X509Certificate2 cert in StoreCertificates(useLocalSystemStorage))
            {
                if (!onlyWithPrivateKey || cert.HasPrivateKey)
                {
                    list.Add(cert);
                }
            }
            return list;
        }

        /// <summary>The certificate with this thumbprint that has its private key in the store; throws if none.</summary>
        public X509Certificate2 GetCertificateWithPrivateKey(string thumbprint, bool useLocalSystemStorage)
        {
            string wanted = (thumbprint ?? "").Replace(" ", "").ToUpperInvariant();
            foreach (X509Certificate2 cert in GetPersonalCertificates(true, useLocalSystemStorage))
            {
                if (cert.Thumbprint.ToUpperInvariant() == wanted)
                {
                    return cert;
                }
            }
            throw new CryptographicException("Сертификат с закрытым ключом не найден: " + thumbprint);
        }

        /// <summary>Detached CMS signature of the content by the certificate (raw data) whose private key is in a store.</summary>
        public byte[] Sign(byte[] content, byte[] certificateBytes)
        {
            string thumbprint = new X509Certificate2(certificateBytes).Thumbprint;
            X509Certificate2 cert;
            try
            {
                cert = GetCertificateWithPrivateKey(thumbprint, false);
            }
            catch (CryptographicException)
            {
                cert = GetCertificateWithPrivateKey(thumbprint, true);
            }
            var cms = new SignedCms(new ContentInfo(content), true);
            cms.ComputeSignature(new CmsSigner(cert));
            return cms.Encode();
        }

        /// <summary>Decrypts CMS enveloped data with a private key of the chosen store.</summary>
        public byte[] Decrypt(byte[] data, bool useLocalSystemStorage)
        {
            var cms = new EnvelopedCms();
            cms.Decode(data);
            var withKeys = new X509Certificate2Collection(GetPersonalCertificates(true, useLocalSystemStorage).ToArray());
            cms.Decrypt(withKeys);
            return cms.ContentInfo.Content;
        }
    }
}
