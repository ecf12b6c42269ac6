// Stand-in for GostCryptography's Gost_28147_89_SymmetricAlgorithm: GOST 28147-89 (S-box set CryptoPro-A) in CFB
// mode with CryptoPro key meshing (RFC 4357), on BouncyCastle's Gost28147Engine. Not the maker's code.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace GostCryptography.Gost_28147_89
{
    public class Gost_28147_89_SymmetricAlgorithm : SymmetricAlgorithm
    {
        internal static readonly byte[] SBox = Gost28147Engine.GetSBox("E-A");

        public Gost_28147_89_SymmetricAlgorithm(int providerType)
        {
            ProviderType = providerType;
            KeySizeValue = 256;
            BlockSizeValue = 64;
            FeedbackSizeValue = 64;
            LegalKeySizesValue = new[] { new KeySizes(256, 256, 0) };
            LegalBlockSizesValue = new[] { new KeySizes(64, 64, 0) };
            ModeValue = CipherMode.CFB;
            PaddingValue = PaddingMode.None;
        }

        public int ProviderType { get; }

        /// <summary>
        /// URI of the algorithm in XML-Enc.
        /// </summary>
        public string AlgorithmName => "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gost28147";

        public override void GenerateKey()
        {
            KeyValue = SecureRandom.GetNextBytes(new SecureRandom(), 32);
        }

        public override void GenerateIV()
        {
            IVValue = SecureRandom.GetNextBytes(new SecureRandom(), 8);
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new CfbTransform(rgbKey, rgbIV, true);
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new CfbTransform(rgbKey, rgbIV, false);
        }

        /// <summary>
        /// One GOST 28147-89 block operation (ECB) with the given key.
        /// </summary>
        internal static byte[] Ecb(byte[] key, byte[] data, bool encrypt)
        {
            Gost28147Engine engine = new Gost28147Engine();
            engine.Init(encrypt, new ParametersWithSBox(new KeyParameter(key), SBox));
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i += 8)
            {
                engine.ProcessBlock(data, i, result, i);
            }
            return result;
        }

        private static readonly byte[] MeshingKey =
        {
            0x69, 0x00, 0x72, 0x22, 0x64, 0xC9, 0x04, 0x23, 0x8D, 0x3A, 0xDB, 0x96, 0x46, 0xE9, 0x2A, 0xC4,
            0x18, 0xFE, 0xAC, 0x94, 0x00, 0xED, 0x07, 0x12, 0xC0, 0x86, 0xDC, 0xC2, 0xEF, 0x4C, 0xA9, 0x2B
        };

        private sealed class CfbTransform : ICryptoTransform
        {
            private byte[] _key;
            private byte[] _register;
            private readonly bool _encrypt;
            private int _done;

            public CfbTransform(byte[] key, byte[] iv, bool encrypt)
            {
                _key = (byte[])key.Clone();
                _register = (byte[])iv.Clone();
                _encrypt = encrypt;
            }

            public int InputBlockSize => 8;
            public int OutputBlockSize => 8;
            public bool CanTransformMultipleBlocks => true;
            public bool CanReuseTransform => false;

            public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
            {
                for (int i = 0; i < inputCount; i += 8)
                {
                    if (_done == 1024)
                    {
                        // CryptoPro key meshing: a new key and register every 1 KB.
                        _key = Ecb(_key, MeshingKey, false);
                        _register = Ecb(_key, _register, true);
                        _done = 0;
                    }
                    byte[] gamma = Ecb(_key, _register, true);
                    int count = Math.Min(8, inputCount - i);
                    for (int j = 0; j < count; j++)
                    {
                        byte inByte = input[inputOffset + i + j];
                        output[outputOffset + i + j] = (byte)(inByte ^ gamma[j]);
                        _register[j] = _encrypt ? output[outputOffset + i + j] : inByte;
                    }
                    _done += 8;
                }
                return inputCount;
            }

            public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
            {
                byte[] output = new byte[inputCount];
                TransformBlock(input, inputOffset, inputCount, output, 0);
                return output;
            }

            public void Dispose()
            {
            }
        }
    }
}
