/*
 * Wraps BytesEncryption for text: plain text is encoded as UTF-8 and the blob as Base64, and
 * decryption reverses both steps.
 */
using System;

namespace DalbeBex.Encryption
{
    public static class StringEncryption
    {
        public static string Encrypt(string plainText, string passPhrase)
            => Convert.ToBase64String(BytesEncryption.Encrypt(System.Text.Encoding.UTF8.GetBytes(plainText), passPhrase));

        public static string Decrypt(string cipherText, string passPhrase)
        {
            // Decoding straight from RawDecrypt's buffer with the count avoids the extra copy that
            // Decrypt would make.
            byte[] bytes = BytesEncryption.RawDecrypt(Convert.FromBase64String(cipherText), passPhrase, out int decryptedByteCount);
            return System.Text.Encoding.UTF8.GetString(bytes, 0, decryptedByteCount);
        }
    }
}
