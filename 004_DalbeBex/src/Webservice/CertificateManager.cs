/*
 * Keeps RSA certificates keyed by id and uses them for chunked RSA encryption, decryption and SHA1
 * signing. A certificate must be registered with AddCertificate before it can be used. Each key
 * request builds a new X509Certificate2 from the stored bytes and password, and a missing or
 * blocked entry gives no key. Encryption cuts the input into lenTextToCrypt-byte pieces and joins
 * one ciphertext block per piece, and decryption reverses this in lenKey-byte blocks. The On2
 * variants do this with LINQ and return null on failure, while encrypt and decrypt throw
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DalbeBex.Webservice
{
    public class CertificateManager
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each id can be registered only once.
        /// </summary>
        protected Dictionary<string, Certificate> certificates;
        /// <summary>
        /// When idCert is null, public-key lookups fall back to DefaultCertApp and private-key
        /// lookups fall back to DefaultCertServ.
        /// </summary>
        public string DefaultCertApp { get; set; }
        public string DefaultCertServ { get; set; }
        public CertificateManager()
        {
            certificates = new Dictionary<string, Certificate>();
        }
        /// <param name="lenKey">1024/8</param>
        /// <param name="lenTextToCrypt">(1024/8) - 11</param>
        public void AddCertificate(string id,bool blocked,Certificate.ownerType ownerType,byte[] certResource,string password,int lenKey,int lenTextToCrypt)
        {
            // For a 1024-bit key, lenKey is 128 and lenTextToCrypt is 117, because PKCS#1 v1.5
            // padding uses 11 bytes of each block.
            certificates.Add(id,new Certificate(id, blocked, ownerType, certResource,password, lenKey, lenTextToCrypt));
        }
        public RSA getPrivateKey(string idCert=null)
        {
            if (idCert == null)
            {
                idCert = DefaultCertServ;
            }
            Certificate tmpCertificate;
            certificates.TryGetValue(idCert, out tmpCertificate);
            // Returns null instead of throwing, so callers treat a blocked or unknown certificate
            // the same as a missing key.
            if (tmpCertificate == null || tmpCertificate.blocked) return null;

            var pkey= new X509Certificate2(tmpCertificate.certResource,tmpCertificate.password).GetRSAPrivateKey();
            return pkey;
        }
        public RSACryptoServiceProvider getPublicKey(string idCert=null)
        {
            if (idCert == null)
            {
                idCert=DefaultCertApp;
            }
            Certificate tmpCertificate;
            certificates.TryGetValue(idCert, out tmpCertificate);
            if (tmpCertificate == null || tmpCertificate.blocked) return null;
            X509Certificate2 tmpCert = new X509Certificate2(tmpCertificate.certResource, tmpCertificate.password);
            // The as cast gives null when the key is not an RSACryptoServiceProvider, and callers
            // treat that as no key.
            return tmpCert.PublicKey.Key as RSACryptoServiceProvider;
        }
        public string decryptOn2(byte[] encrypted, string idCert)
        {
            RSA priv = getPrivateKey(idCert);
            
            Certificate tmpCert;
            certificates.TryGetValue(idCert, out tmpCert);
            if (priv == null || tmpCert==null) return null;

            byte[] deciphered;
            byte[] decrypted = new byte[0];
            byte[] toDecrypt;
            // Each pass removes one lenKey-byte block from the front and appends its plaintext;
            // Take, Skip and Concat build new arrays on every pass.
            while (encrypted.Length >= tmpCert.lenKey)
            {
                toDecrypt = encrypted.Take(tmpCert.lenKey).ToArray();
                encrypted = encrypted.Skip(tmpCert.lenKey).ToArray();
                
                deciphered = priv.Decrypt(toDecrypt, RSAEncryptionPadding.Pkcs1);
                decrypted = decrypted.Concat(deciphered).ToArray();
            }
            return System.Text.Encoding.UTF8.GetString(decrypted);

        }
        public string decrypt(byte[] encrypted, string idCert)
        {
            // Null or empty input returns an empty string before any certificate lookup.
            if (encrypted == null || encrypted.Length == 0) return "";
            RSA priv = getPrivateKey(idCert);

            Certificate tmpCert = null;
            if (!string.IsNullOrEmpty(idCert))
            {
                certificates.TryGetValue(idCert, out tmpCert);
            }
            if (priv == null || tmpCert == null) throw new ArgumentException("Niewłaściwy certyfikat.");
            int totalLength = encrypted.Length;

            int lenKey= tmpCert.lenKey, part=0;

            byte[] bufferDecrypted = new byte[lenKey];
            byte[] slice = new byte[lenKey];
            // The output buffer starts at the ciphertext length and doubles whenever a plaintext
            // block would not fit, and only the first index bytes are decoded. For example, 384
            // bytes in 128-byte blocks give 117 + 117 + 66 = 300 bytes.
            byte[] decrypted = new byte[totalLength];

            int index = 0;
            do
            {
                // Shrinks the slice for a final block shorter than lenKey, so BlockCopy stays
                // inside the input.
                if (part + lenKey > totalLength)
                {
                    lenKey = totalLength - part;
                    Array.Resize(ref slice, lenKey);
                }

                Buffer.BlockCopy(encrypted, part, slice, 0, lenKey);
                bufferDecrypted = priv.Decrypt(slice, RSAEncryptionPadding.Pkcs1);

                while (index + bufferDecrypted.Length > decrypted.Length)
                {
                    Array.Resize(ref decrypted, decrypted.Length * 2);
                }

                Buffer.BlockCopy(bufferDecrypted, 0, decrypted, index, bufferDecrypted.Length);
                index += bufferDecrypted.Length;
                part += lenKey;
            } while (part < totalLength);

            return System.Text.Encoding.UTF8.GetString(decrypted, 0, index);
        }
        public byte[] encrypt(string decrypted, string idCert)
        {
            // Uses UTF8 so that decrypt, which decodes UTF8, gets back the same string.
            byte[] rawDecrypted = System.Text.Encoding.UTF8.GetBytes(decrypted);
            return encrypt(rawDecrypted, idCert);
        }
        public byte[] encryptOn2(byte[] decrypted, string idCert)
        {
            RSACryptoServiceProvider pub = getPublicKey(idCert);

            Certificate tmpCert;
            certificates.TryGetValue(idCert, out tmpCert);
            if (pub == null || tmpCert == null) return null;

            byte[] toEncrypt;
            byte[] encrypted= new byte[0];
            byte[] ciphered;
            // The loop stops once at most lenTextToCrypt bytes remain, and that remainder is
            // always encrypted afterwards, so empty input still gives one ciphertext block.
            while (decrypted.Length > tmpCert.lenTextToCrypt)
            {
                toEncrypt = decrypted.Take(tmpCert.lenTextToCrypt).ToArray();
                decrypted = decrypted.Skip(tmpCert.lenTextToCrypt).ToArray();

                ciphered = pub.Encrypt(toEncrypt, false);
                encrypted = encrypted.Concat(ciphered).ToArray();
            }
            ciphered = pub.Encrypt(decrypted, false);
            encrypted = encrypted.Concat(ciphered).ToArray();
            return encrypted;

        }
        public byte[] encrypt(byte[] decrypted, string idCert)
        {
            // Unlike encryptOn2, empty input gives an empty array and no ciphertext block.
            if (decrypted == null || decrypted.Length == 0) return new byte[0];
            RSACryptoServiceProvider pub = getPublicKey(idCert);

            Certificate tmpCert = null;
            if (!string.IsNullOrEmpty(idCert))
            {
                certificates.TryGetValue(idCert, out tmpCert);
            }
            if (pub == null || tmpCert == null) throw new ArgumentException("Niewłaściwy certyfikat.");

            int totalLength =decrypted.Length;

            int lenKey = tmpCert.lenTextToCrypt, part = 0;

            byte[] slice = new byte[lenKey];
            byte[] bufferEncrypted = new byte[lenKey];
            // Example with lenTextToCrypt 117 and a 1024-bit key: 300 bytes are cut into 117, 117
            // and 66 at parts 0, 117 and 234. Each piece gives a 128-byte block, so index reaches
            // 384. The 300-byte buffer doubles to 600 on the third block and is trimmed to 384 at
            // the end.
            byte[] encrypted = new byte[totalLength];

            int index = 0;            
            do
            {
                if (part + lenKey >= totalLength)
                {
                    lenKey = totalLength - part;
                    Array.Resize(ref slice, lenKey);
                }

                Buffer.BlockCopy(decrypted, part, slice, 0, lenKey);
                bufferEncrypted = pub.Encrypt(slice, false);

                while (index+bufferEncrypted.Length> encrypted.Length)
                {
                    Array.Resize(ref encrypted, encrypted.Length * 2);
                }

                Buffer.BlockCopy(bufferEncrypted, 0, encrypted, index, bufferEncrypted.Length);
                index += bufferEncrypted.Length;
                part += lenKey;
            } while (part < totalLength);

            if (encrypted.Length != index)
            {
                Array.Resize(ref encrypted, index);
            }
            return encrypted;
        }
        public byte[] sign(byte[] toSign, string idCertApp)
        {
            RSA priv = getPrivateKey(idCertApp);

            Certificate tmpCert;
            certificates.TryGetValue(idCertApp, out tmpCert);
            if (priv == null || tmpCert == null) return null;

            // Signs with SHA1 and PKCS#1 v1.5 padding, the same as verifySignature, so a signature
            // made with a certificate's private key verifies with that certificate's public key.
            byte[] signature = priv.SignData(toSign, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            return signature;

        }
        public bool verifySignature(byte[] toVerify, byte[] signature, string idCert)
        {
            // A null id returns false instead of falling back to DefaultCertApp.
            if (idCert == null) return false;
            RSACryptoServiceProvider pub = getPublicKey(idCert);

            Certificate tmpCert;
            certificates.TryGetValue(idCert, out tmpCert);
            if (pub == null || tmpCert == null) return false;
            return pub.VerifyData(toVerify, new SHA1CryptoServiceProvider(), signature);
        }

    }
}
