using System;
using System.Security.Cryptography;
using DalbeBex.Encryption;
using Xunit;

namespace BridaZa.Tests.DalbeBex
{
    public class EncryptionTests
    {
        [Fact]
        public void TextComesBackOnlyWithItsPassphrase()
        {
            string secret = StringEncryption.Encrypt("Zażółć gęślą jaźń", "hasło");

            Assert.Equal("Zażółć gęślą jaźń", StringEncryption.Decrypt(secret, "hasło"));
            Assert.NotEqual(secret, StringEncryption.Encrypt("Zażółć gęślą jaźń", "hasło"));
            // A wrong passphrase mostly fails on the padding; now and then the padding passes by chance, and the text is still not given back.
            string wrong;
            try { wrong = StringEncryption.Decrypt(secret, "inne"); }
            catch (CryptographicException) { wrong = null; }
            Assert.NotEqual("Zażółć gęślą jaźń", wrong);
        }

        [Fact]
        public void BytesRoundTripAndShortDataIsRefused()
        {
            byte[] data = { 1, 2, 3, 4, 5 };
            byte[] secret = BytesEncryption.Encrypt(data, "k");

            Assert.Equal(48, secret.Length);
            Assert.Equal(data, BytesEncryption.Decrypt(secret, "k"));
            Assert.Throws<ArgumentException>(() => BytesEncryption.Decrypt(new byte[32], "k"));
        }
    }
}
