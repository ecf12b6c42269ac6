// Stand-in for GostCryptography's GostHashAlgorithm (GOST R 34.11-2012 on BouncyCastle's digests) and the XML-DSig
// signature description that lets System.Security.Cryptography.Xml.SignedXml sign and verify with GOST keys.
// Not the maker's code.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

namespace GostCryptography.Base
{
    public abstract class GostHashAlgorithm : HashAlgorithm
    {
        private readonly IDigest _digest;

        protected GostHashAlgorithm(IDigest digest, string algorithmName)
        {
            _digest = digest;
            AlgorithmName = algorithmName;
            HashSizeValue = digest.GetDigestSize() * 8;
        }

        /// <summary>
        /// URI of the hash algorithm in XML-DSig.
        /// </summary>
        public string AlgorithmName { get; }

        public override void Initialize()
        {
            _digest.Reset();
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _digest.BlockUpdate(array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            byte[] result = new byte[_digest.GetDigestSize()];
            _digest.DoFinal(result, 0);
            return result;
        }

        public sealed class Gost2012_256 : GostHashAlgorithm
        {
            public Gost2012_256()
                : base(new Gost3411_2012_256Digest(), "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-256")
            {
            }
        }

        public sealed class Gost2012_512 : GostHashAlgorithm
        {
            public Gost2012_512()
                : base(new Gost3411_2012_512Digest(), "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-512")
            {
            }
        }

        private static bool _registered;

        /// <summary>
        /// Makes the GOST digest and signature URIs known to CryptoConfig, so SignedXml finds them.
        /// </summary>
        internal static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;
            CryptoConfig.AddAlgorithm(typeof(Gost2012_256), new Gost2012_256().AlgorithmName);
            CryptoConfig.AddAlgorithm(typeof(Gost2012_512), new Gost2012_512().AlgorithmName);
            CryptoConfig.AddAlgorithm(typeof(Signature256), "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-256");
            CryptoConfig.AddAlgorithm(typeof(Signature512), "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-512");
        }

        public class Signature256 : SignatureDescription
        {
            public Signature256()
            {
                KeyAlgorithm = typeof(GostAsymmetricAlgorithm).AssemblyQualifiedName;
                DigestAlgorithm = GetDigestType().AssemblyQualifiedName;
            }

            protected virtual Type GetDigestType() => typeof(Gost2012_256);

            public override HashAlgorithm CreateDigest() => (HashAlgorithm)Activator.CreateInstance(GetDigestType());

            public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key) => new Formatter { Key = (GostAsymmetricAlgorithm)key };

            public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key) => new Deformatter { Key = (GostAsymmetricAlgorithm)key };
        }

        public class Signature512 : Signature256
        {
            protected override Type GetDigestType() => typeof(Gost2012_512);
        }

        private class Formatter : AsymmetricSignatureFormatter
        {
            public GostAsymmetricAlgorithm Key;
            public override void SetKey(AsymmetricAlgorithm key) => Key = (GostAsymmetricAlgorithm)key;
            public override void SetHashAlgorithm(string strName) { }
            public override byte[] CreateSignature(byte[] rgbHash) => Key.CreateSignature(rgbHash);
        }

        private class Deformatter : AsymmetricSignatureDeformatter
        {
            public GostAsymmetricAlgorithm Key;
            public override void SetKey(AsymmetricAlgorithm key) => Key = (GostAsymmetricAlgorithm)key;
            public override void SetHashAlgorithm(string strName) { }
            public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature) => Key.VerifySignature(rgbHash, rgbSignature);
        }
    }
}
