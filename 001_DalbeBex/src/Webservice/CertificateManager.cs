/*
 * Keeps PFX certificates by id and uses them for RSA with PKCS#1 padding. Each key request loads a
 * new X509Certificate2 from the stored bytes and password, and returns null when the id is missing
 * or the certificate is blocked. Private keys decrypt and sign; public keys encrypt and verify.
 * Data longer than one RSA block is split, with lenTextToCrypt as the plaintext chunk size and
 * lenKey as the ciphertext block size, and the results are concatenated. The On2 variants return
 * null on a bad certificate, while encrypt and decrypt throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DalbeBex.Webservice
{
    public class CertificateManager
    {
        /// <summary>
        /// Keyed by certificate id. AddCertificate uses Add, so a duplicate id throws.
        /// </summary>
        protected Dictionary<string, Certificate> certificates;
        public string DefaultCertApp { get; set; }
        public string DefaultCertServ { get; set; }
        public CertificateManager()
        {
            certificates = new Dictionary<string, Certificate>();
        }
        public void AddCertificate(string id, bool blocked, Certificate.ownerType ownerType, byte[] certResource, string password, int lenKey, int lenTextToCrypt)
        {
            certificates.Add(id, new Certificate(id, blocked, ownerType, certResource, password, lenKey, lenTextToCrypt));
        }

        /// <summary>
        /// A null id falls back to DefaultCertServ. Blocked certificates yield null rather than an
        /// exception.
        /// </summary>
        public RSA getPrivateKey(string idCert = null)
        {
            if (idCert == null) {
                idCert = DefaultCertServ;
            }
            Certificate actualCert;
            certificates.TryGetValue(idCert, out actualCert);
            if (actualCert == null || actualCert.blocked) {
                return null;
            }
            X509Certificate2 certificate = new X509Certificate2(actualCert.certResource, actualCert.password);
            return certificate.GetRSAPrivateKey();
        }

        /// <summary>
        /// A null id falls back to DefaultCertApp, unlike getPrivateKey, which falls back to
        /// DefaultCertServ.
        /// </summary>
        public RSA getPublicKey(string idCert = null)
        {
            if (idCert == null) {
                idCert = DefaultCertApp;
            }
            Certificate actualCert;
            certificates.TryGetValue(idCert, out actualCert);
            if (actualCert == null || actualCert.blocked) {
                return null;
            }
            X509Certificate2 certificate = new X509Certificate2(actualCert.certResource, actualCert.password);
            return certificate.GetRSAPublicKey();
        }

        public string decryptOn2(byte[] encrypted, string idCert)
        {
            RSA privateKey = getPrivateKey(idCert);
            Certificate cert;
            certificates.TryGetValue(idCert, out cert);
            if (privateKey == null || cert == null) {
                return null;
            }
            byte[] toDecryptBlock;
            byte[] decryptedBlock;
            byte[] decrypted = { };
            // Each pass removes exactly lenKey bytes and decrypts them as one RSA block, with the
            // plaintext appended in order.
            while (encrypted.Length >= cert.lenKey) {
                //decrypt bytes
                toDecryptBlock = encrypted.Take(cert.lenKey).ToArray();
                encrypted = encrypted.Skip(cert.lenKey).ToArray();
                decryptedBlock = privateKey.Decrypt(toDecryptBlock, RSAEncryptionPadding.Pkcs1);
                decrypted = decrypted.Concat(decryptedBlock).ToArray();
            }
            // The plaintext is decoded as UTF-8, matching the bytes encrypt(string) produces.
            return Encoding.UTF8.GetString(decrypted);
        }

        public string decrypt(byte[] encrypted, string idCert)
        {
            // Empty or null input decrypts to an empty string without looking up any certificate.
            if (encrypted == null || encrypted.Length == 0) return "";

            RSA privateKey = getPrivateKey(idCert);

            Certificate cert = null;
            // The lookup uses idCert itself, not the default, so a null or empty id leaves cert
            // null and leads to the exception below.
            if (!string.IsNullOrEmpty(idCert)) certificates.TryGetValue(idCert, out cert);

            if (privateKey == null || cert == null) {
                throw new ArgumentException("Niewłaściwy certyfikat.");
            }
            int len = encrypted.Length;
            int blockSize = cert.lenKey;
            byte[] block = new byte[blockSize];
            byte[] decryptedBlock = new byte[blockSize];
            byte[] decrypted = new byte[len];
            int readLen = 0; int decrLen = 0;
            do {
                // Only the last block can be shorter. For example, with lenKey 256 and 600 bytes,
                // the blocks are 256, 256 and then a resized 88.
                if (readLen + blockSize > len) {
                    blockSize = len - readLen;
                    Array.Resize(ref block, blockSize);
                }
                Buffer.BlockCopy(encrypted, readLen, block, 0, blockSize);
                //decrypt bytes
                decryptedBlock = privateKey.Decrypt(block, RSAEncryptionPadding.Pkcs1);
                // The output starts at the input length and doubles as needed. Only the first
                // decrLen bytes are decoded below, so no trim is needed.
                while (decrLen + decryptedBlock.Length > decrypted.Length) {
                    Array.Resize(ref decrypted, decrypted.Length * 2);
                }
                Buffer.BlockCopy(decryptedBlock, 0, decrypted, decrLen, decryptedBlock.Length);
                decrLen += decryptedBlock.Length;
                readLen += blockSize;
            } while (readLen < len);
            return Encoding.UTF8.GetString(decrypted, 0, decrLen);
        }

        public byte[] encrypt(string decrypted, string idCert)
        {
            byte[] tab = Encoding.UTF8.GetBytes(decrypted);
            return encrypt(tab, idCert);
        }
        public byte[] encryptOn2(byte[] decrypted, string idCert)
        {
            RSA publicKey = getPublicKey(idCert);
            Certificate cert;
            certificates.TryGetValue(idCert, out cert);
            if (publicKey == null || cert == null) {
                return null;
            }
            byte[] toEncryptBlock;
            byte[] encryptedBlock;
            byte[] encrypted = { };
            // The strict comparison means the final chunk, of 1 to lenTextToCrypt bytes, is always
            // encrypted after the loop. For example, 250 bytes with lenTextToCrypt 100 give chunks
            // of 100, 100 and 50.
            while (decrypted.Length > cert.lenTextToCrypt) {
                //encrypt bytes
                toEncryptBlock = decrypted.Take(cert.lenTextToCrypt).ToArray();
                decrypted = decrypted.Skip(cert.lenTextToCrypt).ToArray();
                encryptedBlock = publicKey.Encrypt(toEncryptBlock, RSAEncryptionPadding.Pkcs1);
                encrypted = encrypted.Concat(encryptedBlock).ToArray();
            }
            encryptedBlock = publicKey.Encrypt(decrypted, RSAEncryptionPadding.Pkcs1);
            encrypted = encrypted.Concat(encryptedBlock).ToArray();
            return encrypted;
        }
        public byte[] encrypt(byte[] decrypted, string idCert)
        {
            // Empty input returns an empty array before any certificate check.
            if (decrypted == null || decrypted.Length == 0) return new byte[] { };
            RSA publicKey = getPublicKey(idCert);

            Certificate cert = null;
            if (!string.IsNullOrEmpty(idCert)) certificates.TryGetValue(idCert, out cert);
            if (publicKey == null || cert == null) {
                throw new ArgumentException("Niewłaściwy certyfikat.");
            }
            int len = decrypted.Length;
            int blockSize = cert.lenTextToCrypt;
            byte[] block = new byte[blockSize];
            byte[] encryptedBlock = new byte[blockSize];
            byte[] encrypted = new byte[len];
            int readLen = 0; int encrLen = 0;
            do {
                // The final block takes whatever remains. For example, with lenTextToCrypt 100 and
                // 250 bytes, the blocks are 100, 100 and 50.
                if (readLen + blockSize >= len) {
                    blockSize = len - readLen;
                    Array.Resize(ref block, blockSize);
                }
                Buffer.BlockCopy(decrypted, readLen, block, 0, blockSize);
                //encrypt bytes
                encryptedBlock = publicKey.Encrypt(block, RSAEncryptionPadding.Pkcs1);
                // Each PKCS#1 output is as long as the key modulus, so the output can outgrow the
                // input. With 256-byte blocks and 250 input bytes, the buffer goes 250, then 500,
                // then 1000, and holds 768 bytes.
                while (encrLen + encryptedBlock.Length > encrypted.Length) {
                    Array.Resize(ref encrypted, encrypted.Length * 2);
                }
                Buffer.BlockCopy(encryptedBlock, 0, encrypted, encrLen, encryptedBlock.Length);
                encrLen += encryptedBlock.Length;
                readLen += blockSize;
            } while (readLen < len);
            // Trims the doubled buffer down to the bytes actually written.
            if (encrypted.Length != encrLen) {
                Array.Resize(ref encrypted, encrLen);
            }
            return encrypted;
        }

        public byte[] sign(byte[] toSign, string idCertApp)
        {
            RSA privateKey = getPrivateKey(idCertApp);
            Certificate cert;
            certificates.TryGetValue(idCertApp, out cert);
            if (privateKey == null || cert == null) {
                return null;
            }
            // Signs with SHA-1 and PKCS#1 v1.5. verifySignature checks with the same pair, so
            // changing one requires changing the other.
            return privateKey.SignData(toSign, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }

        public bool verifySignature(byte[] toVerify, byte[] signature, string idCert)
        {
            // A null id returns false here instead of falling back to DefaultCertApp as
            // getPublicKey would.
            if (idCert == null) return false;
            RSA publicKey = getPublicKey(idCert);
            Certificate cert;
            certificates.TryGetValue(idCert, out cert);
            if (publicKey == null || cert == null) {
                return false;
            }
            return publicKey.VerifyData(toVerify, signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }
    }
}
