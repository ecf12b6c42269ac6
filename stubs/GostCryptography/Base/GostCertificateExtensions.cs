// Stand-in for GostCryptography's X509Certificate2 extension methods. The GOST public key is read from the
// certificate's SubjectPublicKeyInfo with BouncyCastle (Mono cannot parse it); the private key, which CryptoPro
// would keep in a key container, is read from a key folder: $GOST_KEYS_DIR, else ~/.gostkeys, one PEM PKCS#8 file
// per certificate named <thumbprint>.key (stubs/GostCertTool writes them). Not the maker's code.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.Rosstandart;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;

namespace GostCryptography.Base
{
    public static class GostCertificateExtensions
    {
        /// <summary>
        /// Folder of the private keys: the GOST_KEYS_DIR environment variable, else ~/.gostkeys.
        /// </summary>
        public static string KeyFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GOST_KEYS_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gostkeys")
                    : folder;
            }
        }

        /// <summary>
        /// The key file of a certificate in the key folder.
        /// </summary>
        internal static string GetKeyFileName(X509Certificate2 certificate)
        {
            return Path.Combine(KeyFolder, certificate.Thumbprint.ToUpperInvariant() + ".key");
        }

        /// <summary>
        /// The certificate's public key: a GostAsymmetricAlgorithm for a GOST key, else the framework's own key.
        /// </summary>
        public static AsymmetricAlgorithm GetPublicKeyAlgorithm(this X509Certificate2 certificate)
        {
            ECPublicKeyParameters key = GetGostPublicKey(certificate);
            return key != null ? new GostAsymmetricAlgorithm(key, null) : certificate.PublicKey.Key;
        }

        /// <summary>
        /// The certificate's private key: for a GOST key read from the key folder (null when there is no key file),
        /// else the framework's own private key.
        /// </summary>
        public static AsymmetricAlgorithm GetPrivateKeyAlgorithm(this X509Certificate2 certificate)
        {
            ECPublicKeyParameters key = GetGostPublicKey(certificate);
            if (key == null)
            {
                return certificate.PrivateKey;
            }
            string fileName = GetKeyFileName(certificate);
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (StreamReader reader = File.OpenText(fileName))
            {
                AsymmetricKeyParameter privateKey = (AsymmetricKeyParameter)new PemReader(reader).ReadObject();
                ECPrivateKeyParameters gostKey = privateKey as ECPrivateKeyParameters;
                if (gostKey == null || !key.Q.Equals(key.Parameters.G.Multiply(gostKey.D).Normalize()))
                {
                    throw new CryptographicException("Ключ " + fileName + " не подходит к сертификату.");
                }
                return new GostAsymmetricAlgorithm(key, gostKey);
            }
        }

        /// <summary>
        /// SubjectPublicKeyInfo of a GOST R 34.10-2012 key (RFC 4491 layout: X and Y little-endian in an OCTET STRING).
        /// </summary>
        internal static SubjectPublicKeyInfo CreatePublicKeyInfo(ECPublicKeyParameters key)
        {
            ECGost3410Parameters parameters = (ECGost3410Parameters)key.Parameters;
            bool is512 = parameters.N.BitLength > 256;
            int size = is512 ? 64 : 32;
            byte[] point = new byte[size * 2];
            BigIntegers.AsUnsignedByteArray(key.Q.Normalize().AffineXCoord.ToBigInteger(), point, 0, size);
            BigIntegers.AsUnsignedByteArray(key.Q.Normalize().AffineYCoord.ToBigInteger(), point, size, size);
            Array.Reverse(point, 0, size);
            Array.Reverse(point, size, size);
            return new SubjectPublicKeyInfo(
                new AlgorithmIdentifier(is512 ? RosstandartObjectIdentifiers.id_tc26_gost_3410_12_512 : RosstandartObjectIdentifiers.id_tc26_gost_3410_12_256,
                    new Gost3410PublicKeyAlgParameters(parameters.PublicKeyParamSet, parameters.DigestParamSet)),
                new DerOctetString(point));
        }

        private static ECPublicKeyParameters GetGostPublicKey(X509Certificate2 certificate)
        {
            SubjectPublicKeyInfo info = X509CertificateStructure.GetInstance(certificate.RawData).SubjectPublicKeyInfo;
            if (!info.Algorithm.Algorithm.Id.StartsWith("1.2.643.7.1.1.1."))
            {
                return null;
            }
            return (ECPublicKeyParameters)PublicKeyFactory.CreateKey(info);
        }
    }
}
