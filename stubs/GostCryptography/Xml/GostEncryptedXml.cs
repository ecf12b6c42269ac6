// Stand-in for GostCryptography's GostEncryptedXml: XML-Enc with GOST 28147-89 data encryption and a
// GostR3410-KeyTransport (RFC 4357/4490 layout) of the session key: VKO GOST R 34.10-2012 agreement with an
// ephemeral key, then GOST 28147-89 key wrap (ECB + 4-byte MAC), on BouncyCastle. Not the maker's code.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using GostCryptography.Base;
using GostCryptography.Gost_28147_89;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace GostCryptography.Xml
{
    public class GostEncryptedXml : EncryptedXml
    {
        public GostEncryptedXml()
        {
        }

        public GostEncryptedXml(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Encrypts the element (or its content): a fresh IV followed by the GOST 28147-89 CFB cipher text.
        /// </summary>
        public new byte[] EncryptData(XmlElement inputElement, SymmetricAlgorithm symmetricAlgorithm, bool content)
        {
            byte[] data = Encoding.UTF8.GetBytes(content ? inputElement.InnerXml : inputElement.OuterXml);
            symmetricAlgorithm.GenerateIV();
            byte[] iv = symmetricAlgorithm.IV;
            using (ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(symmetricAlgorithm.Key, iv))
            {
                byte[] cipher = transform.TransformFinalBlock(data, 0, data.Length);
                byte[] result = new byte[iv.Length + cipher.Length];
                iv.CopyTo(result, 0);
                cipher.CopyTo(result, iv.Length);
                return result;
            }
        }

        public new byte[] DecryptData(EncryptedData encryptedData, SymmetricAlgorithm symmetricAlgorithm)
        {
            byte[] cipher = encryptedData.CipherData.CipherValue;
            byte[] iv = new byte[8];
            Array.Copy(cipher, iv, 8);
            using (ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(symmetricAlgorithm.Key, iv))
            {
                return transform.TransformFinalBlock(cipher, 8, cipher.Length - 8);
            }
        }

        /// <summary>
        /// Puts the decrypted element in place of the EncryptedData element, keeping its namespace declarations as
        /// they were (decrypted content that is not one element goes through EncryptedXml's own ReplaceData).
        /// </summary>
        public new void ReplaceData(XmlElement inputElement, byte[] decryptedData)
        {
            XmlDocument data = new XmlDocument { PreserveWhitespace = true };
            try
            {
                data.LoadXml(Encoding.UTF8.GetString(decryptedData));
            }
            catch (XmlException)
            {
                base.ReplaceData(inputElement, decryptedData);
                return;
            }
            inputElement.ParentNode.ReplaceChild(inputElement.OwnerDocument.ImportNode(data.DocumentElement, true), inputElement);
        }

        /// <summary>
        /// Wraps the session key for the holder of the public key.
        /// </summary>
        public static byte[] EncryptKey(Gost_28147_89_SymmetricAlgorithm sessionKey, GostAsymmetricAlgorithm publicKey)
        {
            SecureRandom random = new SecureRandom();
            ECKeyPairGenerator generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(publicKey.PublicKey.Parameters, random));
            AsymmetricCipherKeyPair ephemeral = generator.GenerateKeyPair();
            byte[] ukm = SecureRandom.GetNextBytes(random, 8);
            byte[] kek = Agree((ECPrivateKeyParameters)ephemeral.Private, publicKey.PublicKey, ukm);

            byte[] cek = sessionKey.Key;
            DerSequence transportParameters = new DerSequence(
                CryptoProObjectIdentifiers.ID_Gost28147_89_CryptoPro_A_ParamSet,
                new DerTaggedObject(false, 0, GostCertificateExtensions.CreatePublicKeyInfo((ECPublicKeyParameters)ephemeral.Public)),
                new DerOctetString(ukm));
            return new DerSequence(
                new DerSequence(new DerOctetString(Gost_28147_89_SymmetricAlgorithm.Ecb(kek, cek, true)), new DerOctetString(Mac(kek, ukm, cek))),
                new DerTaggedObject(false, 0, transportParameters)).GetDerEncoded();
        }

        /// <summary>
        /// Unwraps a session key made by EncryptKey with the private key.
        /// </summary>
        public static SymmetricAlgorithm DecryptKey(byte[] keyData, GostAsymmetricAlgorithm privateKey)
        {
            Asn1Sequence transport = Asn1Sequence.GetInstance(keyData);
            Asn1Sequence encryptedKey = Asn1Sequence.GetInstance(transport[0]);
            Asn1Sequence transportParameters = Asn1Sequence.GetInstance((Asn1TaggedObject)transport[1], false);
            SubjectPublicKeyInfo ephemeral = SubjectPublicKeyInfo.GetInstance((Asn1TaggedObject)transportParameters[1], false);
            byte[] ukm = Asn1OctetString.GetInstance(transportParameters[2]).GetOctets();
            byte[] kek = Agree(privateKey.PrivateKey, (ECPublicKeyParameters)PublicKeyFactory.CreateKey(ephemeral), ukm);

            byte[] cek = Gost_28147_89_SymmetricAlgorithm.Ecb(kek, Asn1OctetString.GetInstance(encryptedKey[0]).GetOctets(), false);
            byte[] mac = Asn1OctetString.GetInstance(encryptedKey[encryptedKey.Count - 1]).GetOctets();
            if (!Org.BouncyCastle.Utilities.Arrays.FixedTimeEquals(mac, Mac(kek, ukm, cek)))
            {
                throw new CryptographicException("Неверная имитовставка ключа сессии.");
            }
            return new Gost_28147_89_SymmetricAlgorithm(privateKey.ProviderType) { Key = cek };
        }

        /// <summary>
        /// Key encryption key: VKO GOST R 34.10-2012 with the GOST R 34.11-2012 256-bit hash.
        /// </summary>
        private static byte[] Agree(ECPrivateKeyParameters privateKey, ECPublicKeyParameters publicKey, byte[] ukm)
        {
            ECVkoAgreement agreement = new ECVkoAgreement(new Gost3411_2012_256Digest());
            agreement.Init(new ParametersWithUkm(privateKey, ukm));
            byte[] kek = new byte[agreement.AgreementSize];
            agreement.CalculateAgreement(publicKey, kek, 0);
            return kek;
        }

        private static byte[] Mac(byte[] kek, byte[] ukm, byte[] cek)
        {
            Gost28147Mac mac = new Gost28147Mac();
            // The S-box and the UKM as IV can only be given to Gost28147Mac one after the other.
            mac.Init(new ParametersWithSBox(null, Gost_28147_89_SymmetricAlgorithm.SBox));
            mac.Init(new ParametersWithIV(new KeyParameter(kek), ukm));
            mac.BlockUpdate(cek, 0, cek.Length);
            byte[] result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return result;
        }
    }
}
