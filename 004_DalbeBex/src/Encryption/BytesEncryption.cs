/*
 * Encrypts and decrypts byte arrays with AES in CBC mode and PKCS7 padding. The 128-bit key is
 * derived from a pass phrase by Rfc2898DeriveBytes (PBKDF2) over a fresh random salt. Encrypt
 * writes a self-contained blob of salt, IV and ciphertext. RawDecrypt splits that blob at the same
 * fixed offsets, derives the same key and decrypts, and Decrypt trims RawDecrypt's buffer to the
 * decrypted length. Both directions must share Keysize, BlockSize and DerivationIterations, or the
 * derived key and the offsets no longer match.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DalbeBex.Encryption
{
    public static class BytesEncryption
    {
        /// <summary>
        /// In bits. It is the AES key length and, divided by 8, also the 16-byte length of the salt
        /// and the IV in the blob layout.
        /// </summary>
        private const int Keysize = 128;
        private const int BlockSize = 128;
        /// <summary>
        /// PBKDF2 iteration count. Changing it derives a different key, so blobs written before the
        /// change can no longer be decrypted.
        /// </summary>
        private const int DerivationIterations = 1000;
        public static byte[] Encrypt(byte[] dataToEncrypt, string passPhrase)
        {
            // A new salt and IV on every call means encrypting the same data twice gives different
            // blobs.
            var saltStringBytes = Generate128BitsOfRandomEntropy();
            var ivStringBytes = Generate128BitsOfRandomEntropy();
            using var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
            var keyBytes = password.GetBytes(Keysize / 8);
            using var symmetricKey = Aes.Create();
            symmetricKey.BlockSize = BlockSize;
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;
            using var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes);
            using var memoryStream = new MemoryStream();
            using var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
            cryptoStream.FlushFinalBlock();
            // The output layout is salt (16 bytes), then IV (16 bytes), then ciphertext. For
            // example, 5 plaintext bytes pad to one 16-byte block, giving 48 bytes in all.
            byte[] cipherTextBytes = new byte[saltStringBytes.Length 
                + ivStringBytes.Length 
                + memoryStream.Length];

            Buffer.BlockCopy(saltStringBytes, 0, cipherTextBytes, 0, saltStringBytes.Length);
            Buffer.BlockCopy(ivStringBytes, 0, cipherTextBytes, saltStringBytes.Length, ivStringBytes.Length);
            // The stream must be rewound because writing left its position at the end.
            memoryStream.Position = 0;
            memoryStream.Read(cipherTextBytes, saltStringBytes.Length + ivStringBytes.Length, (int)memoryStream.Length);
            return cipherTextBytes;
        }
        public static byte[] Decrypt(byte[] dataToDecrypt, string passPhrase)
        {
            // RawDecrypt returns the stream's internal buffer, which can be longer than the
            // decrypted data, so only the first decryptedByteCount bytes are valid and a copy is
            // made only when the lengths differ.
            byte[] bytes = RawDecrypt(dataToDecrypt, passPhrase, out int decryptedByteCount);
            if (bytes.Length == decryptedByteCount)
            {
                return bytes;
            }
            
            byte[] result = new byte[decryptedByteCount];
            Buffer.BlockCopy(bytes, 0, result, 0, decryptedByteCount);
            return result;
        }

        public static byte[] RawDecrypt(byte[] dataToDecrypt, string passPhrase, out int decryptedByteCount)
        {
            var encryptedBytes = dataToDecrypt;
            // A blob must hold the salt and IV (32 bytes) plus at least one byte of ciphertext.
            if(dataToDecrypt.Length <= 2 * (Keysize / 8))
            {
                throw new ArgumentException("Data too short");
            }
            var saltStringBytes = new byte[Keysize / 8];
            var ivStringBytes = new byte[Keysize / 8];
            var cipherTextBytes = new byte[encryptedBytes.Length - 2 * (Keysize / 8)];

            Buffer.BlockCopy(encryptedBytes, 0, saltStringBytes, 0, Keysize / 8);
            Buffer.BlockCopy(encryptedBytes, Keysize / 8, ivStringBytes, 0, Keysize / 8);
            // 2 * Keysize / 8 evaluates to 32, the same offset as 2 * (Keysize / 8).
            Buffer.BlockCopy(encryptedBytes, 2 * Keysize / 8, cipherTextBytes, 0, cipherTextBytes.Length);

            using var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
            var keyBytes = password.GetBytes(Keysize / 8);
            using var symmetricKey = Aes.Create();
            symmetricKey.BlockSize = BlockSize;
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;
            using var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes);
            using var memoryStream = new MemoryStream(cipherTextBytes);
            using var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            
            
            using MemoryStream everyBytes = new MemoryStream(cipherTextBytes.Length);
            cryptoStream.CopyTo(everyBytes);

            // Callers must use this count rather than the array length, since GetBuffer exposes
            // the stream's whole capacity.
            decryptedByteCount = (int)everyBytes.Length;
            
            return everyBytes.GetBuffer() ?? Array.Empty<byte>();
        }

        private static byte[] Generate128BitsOfRandomEntropy()
        {
            var randomBytes = new byte[Keysize / 8];
            using var rngCsp = RandomNumberGenerator.Create();
            rngCsp.GetBytes(randomBytes);
            return randomBytes;
        }
    }
}
