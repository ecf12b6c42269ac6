// Stand-in for the Diadoc SDK's WinApiCrypt: certificates from Mono's X509 stores, CMS signing and decryption.
// Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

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
                var certs = new X509Certificate2Collection();
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    certs.Add(cert.HasPrivateKey ? cert : WithPersistedKey(cert, useLocalSystemStorage));
                }
                return certs;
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

        /// <summary>
        /// Mono's store gives its certificates without the private key that it keeps in its key pair store
        /// (~/.config/.mono/keypairs, container named by the hash of the certificate's signed part). The key is
        /// read from there and joined to the certificate through an in-memory PKCS#12.
        /// </summary>
        private static X509Certificate2 WithPersistedKey(X509Certificate2 cert, bool useLocalSystemStorage)
        {
            try
            {
                byte[] raw = cert.RawData;
                int pos = 1;
                DerLength(raw, ref pos);
                int start = pos++;
                int length = DerLength(raw, ref pos);
                string hashName;
                switch (cert.SignatureAlgorithm.Value)
                {
                    case "1.2.840.113549.1.1.5": hashName = "SHA1"; break;
                    case "1.2.840.113549.1.1.11": hashName = "SHA256"; break;
                    case "1.2.840.113549.1.1.12": hashName = "SHA384"; break;
                    case "1.2.840.113549.1.1.13": hashName = "SHA512"; break;
                    default: return cert;
                }
                byte[] hash = HashAlgorithm.Create(hashName).ComputeHash(raw, start, pos - start + length);
                var csp = new CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", ""), Flags = CspProviderFlags.UseExistingKey };
                if (useLocalSystemStorage)
                {
                    csp.Flags |= CspProviderFlags.UseMachineKeyStore;
                }
                var rsa = new RSACryptoServiceProvider(csp);
                var pfx = new Pkcs12StoreBuilder().SetCertAlgorithm(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc).Build();
                pfx.SetKeyEntry("key", new AsymmetricKeyEntry(DotNetUtilities.GetRsaKeyPair(rsa).Private),
                    new[] { new X509CertificateEntry(DotNetUtilities.FromX509Certificate(cert)) });
                using (var ms = new MemoryStream())
                {
                    pfx.Save(ms, "key".ToCharArray(), new SecureRandom());
                    return new X509Certificate2(ms.ToArray(), "key");
                }
            }
            catch (CryptographicException)
            {
                return cert;
            }
        }

        private static int DerLength(byte[] der, ref int pos)
        {
            int length = der[pos++];
            if (length < 0x80)
            {
                return length;
            }
            int n = length & 0x7F;
            for (length = 0; n > 0; n--)
            {
                length = (length << 8) | der[pos++];
            }
            return length;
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
