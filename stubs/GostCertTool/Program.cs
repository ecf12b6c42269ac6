// Test certificate tool for the GostCryptography stand-in (not part of the product): issues self-signed
// GOST R 34.10-2012 (256-bit, CryptoPro-A curve) certificates, puts each into the current user's X509 store and its
// private key into the stand-in's key folder (<thumbprint>.key, PEM PKCS#8).
//   GostCertTool.exe sender <CN> [serial]       -> store My (the sender's signing/decryption certificate)
//   GostCertTool.exe gateway <serial> [CN]      -> store AddressBook (the gateway's encryption certificate)
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using GostCryptography.Base;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.Rosstandart;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace GostCertTool
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            bool sender = args.Length > 1 && args[0] == "sender";
            if (!sender && !(args.Length > 1 && args[0] == "gateway"))
            {
                Console.Error.WriteLine("Usage: GostCertTool.exe sender <CN> [serial] | gateway <serial> [CN]");
                return 2;
            }
            string name = sender ? args[1] : args.Length > 2 ? args[2] : "Тестовый шлюз СФР/ФСС";
            string serial = sender ? (args.Length > 2 ? args[2] : null) : args[1];

            SecureRandom random = new SecureRandom();
            DerObjectIdentifier curve = ECGost3410NamedCurves.GetOid("GostR3410-2001-CryptoPro-A");
            ECKeyPairGenerator generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(new ECGost3410Parameters(
                new ECNamedDomainParameters(curve, ECGost3410NamedCurves.GetByOid(curve)), curve,
                RosstandartObjectIdentifiers.id_tc26_gost_3411_12_256, null), random));
            AsymmetricCipherKeyPair keyPair = generator.GenerateKeyPair();
            SubjectPublicKeyInfo publicKeyInfo = GostCertificateExtensions.CreatePublicKeyInfo((ECPublicKeyParameters)keyPair.Public);

            X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
            X509Name subject = new X509Name("CN=" + name);
            // A random serial keeps 16 bytes and its top bit clear, so its hex string is the same everywhere.
            certificateGenerator.SetSerialNumber(serial != null
                ? new BigInteger(serial.Replace(" ", string.Empty), 16)
                : new BigInteger(1, SecureRandom.GetNextBytes(random, 16)).ClearBit(127).SetBit(120));
            certificateGenerator.SetIssuerDN(subject);
            certificateGenerator.SetSubjectDN(subject);
            certificateGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificateGenerator.SetNotAfter(DateTime.UtcNow.AddYears(2));
            certificateGenerator.SetSubjectPublicKeyInfo(publicKeyInfo);
            certificateGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature |
                KeyUsage.NonRepudiation | KeyUsage.KeyEncipherment | KeyUsage.KeyAgreement));
            // Mono's store names a certificate file by this identifier (its thumbprint path fails on a GOST signature).
            certificateGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier, false,
                X509ExtensionUtilities.CreateSubjectKeyIdentifier(publicKeyInfo));
            Org.BouncyCastle.X509.X509Certificate certificate = certificateGenerator.Generate(
                new Asn1SignatureFactory("GOST3411-2012-256WITHECGOST3410-2012-256", keyPair.Private, random));

            X509Certificate2 result = new X509Certificate2(certificate.GetEncoded());
            Directory.CreateDirectory(GostCertificateExtensions.KeyFolder);
            using (StreamWriter writer = File.CreateText(GostCertificateExtensions.GetKeyFileName(result)))
            {
                new PemWriter(writer).WriteObject(new Pkcs8Generator(keyPair.Private));
            }
            X509Store store = new X509Store(sender ? StoreName.My : StoreName.AddressBook, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // A certificate made earlier with the same serial number is replaced, so a lookup by serial finds one.
            foreach (X509Certificate2 old in store.Certificates.Find(X509FindType.FindBySerialNumber, result.GetSerialNumberString(), false))
            {
                store.Remove(old);
                File.Delete(GostCertificateExtensions.GetKeyFileName(old));
            }
            store.Add(result);
            store.Close();

            Console.WriteLine("Store:      " + (sender ? "My" : "AddressBook"));
            Console.WriteLine("Subject:    " + result.Subject);
            Console.WriteLine("Serial:     " + result.GetSerialNumberString());
            Console.WriteLine("Thumbprint: " + result.Thumbprint);
            Console.WriteLine("Key file:   " + GostCertificateExtensions.GetKeyFileName(result));
            return 0;
        }
    }
}
