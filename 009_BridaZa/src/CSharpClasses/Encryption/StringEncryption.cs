using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace CSharpClasses.Encryption
{
    /// <summary>
    /// Text is encrypted with a key derived from a passphrase, and the result is returned as
    /// Base64. Decrypt only accepts strings laid out the way Encrypt writes them.
    /// </summary>
    public static class StringEncryption
    {
        // This constant is used to determine the keysize of the encryption algorithm in bits.
        // We divide this by 8 within the code below to get the equivalent number of bytes.
        private const int Keysize = 256;

        // This constant determines the number of iterations for the password bytes generation function.
        private const int DerivationIterations = 1000;

        /// <summary>
        /// Output layout is [32 salt bytes][32 IV bytes][cipher bytes], all Base64-encoded. Because
        /// salt and IV are fresh each call, encrypting the same text twice gives different strings.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            // Salt and IV is randomly generated each time, but is preprended to encrypted cipher text
            // so that the same Salt and IV values can be used when decrypting.
            var saltStringBytes = Generate256BitsOfRandomEntropy();
            var ivStringBytes = Generate256BitsOfRandomEntropy();
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // The salt must be the same value that is stored in the output, or Decrypt cannot
            // derive the same key again.
            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                // 256 / 8 = 32 key bytes.
                var keyBytes = password.GetBytes(Keysize / 8);

                using (var symmetricKey = new RijndaelManaged())
                {
                    // The block size is set to 256 bits, so the 32-byte IV matches one block.
                    // Decrypt must use the same block size, mode and padding.
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;

                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // This writes the final padded block. Without it, memoryStream
                                // would be missing the last block and its length here would be too
                                // short.
                                cryptoStream.FlushFinalBlock();
                                // Create the final bytes as a concatenation of the random salt bytes, the random iv bytes and the cipher bytes.
                                var cipherTextBytes = new byte[saltStringBytes.Length + ivStringBytes.Length + memoryStream.Length];
                                Buffer.BlockCopy(saltStringBytes, 0, cipherTextBytes, 0, saltStringBytes.Length);
                                Buffer.BlockCopy(ivStringBytes, 0, cipherTextBytes, saltStringBytes.Length, ivStringBytes.Length);
                                // The stream must be rewound before Read, because writing left the
                                // position at the end.
                                memoryStream.Position = 0;
                                memoryStream.Read(cipherTextBytes, saltStringBytes.Length + ivStringBytes.Length, (int)memoryStream.Length);

                                memoryStream.Close();
                                cryptoStream.Close();

                                // With PKCS7 the cipher part is always a whole number of 32-byte
                                // blocks. For example, a 10-byte plaintext gives 32 + 32 + 32 = 96
                                // bytes, which is 128 Base64 characters.
                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Input shorter than 64 bytes makes the cipher array length negative and throws. A wrong
        /// passphrase or altered data normally fails at the padding check, not with garbled text.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            // Get the complete stream of bytes that represent:
            // [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
            var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
            // Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
            var saltStringBytes = new byte[Keysize / 8];
            // Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
            var ivStringBytes = new byte[Keysize / 8];
            // Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
            var cipherTextBytes = new byte[cipherTextBytesWithSaltAndIv.Length - ((Keysize / 8) * 2)];

            Buffer.BlockCopy(cipherTextBytesWithSaltAndIv, 0, saltStringBytes, 0, Keysize / 8);
            Buffer.BlockCopy(cipherTextBytesWithSaltAndIv, Keysize / 8, ivStringBytes, 0, Keysize / 8);
            // Everything after the 64-byte header is copied as the cipher part.
            Buffer.BlockCopy(cipherTextBytesWithSaltAndIv, (Keysize / 8) * 2, cipherTextBytes, 0, cipherTextBytes.Length);

            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);

                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;

                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Plaintext is never longer than the ciphertext, so this buffer is
                                // large enough. decryptedByteCount gives the real length once
                                // padding is removed.
                                var plainTextBytes = new byte[cipherTextBytes.Length];
                                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                                memoryStream.Close();
                                cryptoStream.Close();

                                // Only the decrypted bytes are decoded; the trailing zeros in the
                                // buffer are ignored.
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Salt and IV are both drawn from this cryptographic generator. 32 bytes matches Keysize /
        /// 8 in Decrypt.
        /// </summary>
        private static byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32]; // 32 Bytes will give us 256 bits.
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes.
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }
    }
}
