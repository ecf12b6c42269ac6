// Stand-in for GostCryptography's GostAsymmetricAlgorithm: a GOST R 34.10-2012 (256/512-bit) key pair held as
// BouncyCastle parameters; signs and verifies with BouncyCastle's ECGost3410Signer. Not the maker's code.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace GostCryptography.Base
{
    public class GostAsymmetricAlgorithm : AsymmetricAlgorithm
    {
        /// <summary>
        /// Provider type of the CryptoPro GOST R 34.10-2012 provider (256-bit keys); 81 for 512-bit keys.
        /// </summary>
        public int ProviderType => KeySizeValue == 512 ? 81 : 80;

        internal readonly ECPublicKeyParameters PublicKey;
        internal readonly ECPrivateKeyParameters PrivateKey;

        internal GostAsymmetricAlgorithm(ECPublicKeyParameters publicKey, ECPrivateKeyParameters privateKey)
        {
            PublicKey = publicKey;
            PrivateKey = privateKey;
            KeySizeValue = publicKey.Parameters.N.BitLength > 256 ? 512 : 256;
            LegalKeySizesValue = new[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };
        }

        public override string SignatureAlgorithm => KeySizeValue == 512
            ? "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-512"
            : "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-256";

        public override string KeyExchangeAlgorithm => "urn:ietf:params:xml:ns:cpxmlsec:algorithms:transport-gost2001";

        public GostHashAlgorithm CreateHashAlgorithm()
        {
            return KeySizeValue == 512 ? (GostHashAlgorithm)new GostHashAlgorithm.Gost2012_512() : new GostHashAlgorithm.Gost2012_256();
        }

        /// <summary>
        /// Signature of a GOST R 34.11-2012 hash: s || r, each big-endian, as RFC 7091 writes it.
        /// </summary>
        internal byte[] CreateSignature(byte[] hash)
        {
            if (PrivateKey == null)
            {
                throw new CryptographicException("Нет закрытого ключа для подписи.");
            }
            ECGost3410Signer signer = new ECGost3410Signer();
            signer.Init(true, new ParametersWithRandom(PrivateKey, new SecureRandom()));
            BigInteger[] rs = signer.GenerateSignature(hash);
            int size = KeySizeValue / 8;
            byte[] result = new byte[size * 2];
            rs[1].ToByteArrayUnsigned().CopyTo(result, size - rs[1].ToByteArrayUnsigned().Length);
            rs[0].ToByteArrayUnsigned().CopyTo(result, result.Length - rs[0].ToByteArrayUnsigned().Length);
            return result;
        }

        internal bool VerifySignature(byte[] hash, byte[] signature)
        {
            int size = signature.Length / 2;
            ECGost3410Signer signer = new ECGost3410Signer();
            signer.Init(false, PublicKey);
            return signer.VerifySignature(hash, new BigInteger(1, signature, size, size), new BigInteger(1, signature, 0, size));
        }

        public override void FromXmlString(string xmlString)
        {
            throw new NotSupportedException();
        }

        public override string ToXmlString(bool includePrivateParameters)
        {
            throw new NotSupportedException();
        }
    }
}
