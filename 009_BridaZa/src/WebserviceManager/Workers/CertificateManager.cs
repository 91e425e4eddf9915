/*
 * Keeps a fixed table of certificates, keyed by id and built from embedded resources, and uses
 * them for RSA encryption, decryption, signing and verification. Each operation resolves the id to
 * a Certificate and opens its bytes as an X509Certificate2 with the stored password. It then takes
 * the public or private RSA key. Data longer than one RSA block is cut into chunks and the results
 * are concatenated. Each direction has two variants: the On2 methods return null for an unusable
 * id, while encrypt and decrypt throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BridaZa.WebserviceManager.Workers
{
    internal class CertificateManager
    {
        private Dictionary<string, Certificate> certificates = null;
        /// <summary>
        /// These ids are used when a key getter gets no id: defaultCertApp for the public key and
        /// defaultCertServ for the private key.
        /// </summary>
        public string defaultCertApp { get; private set; } = null;
        public string defaultCertServ { get; private set; } = null;

        public CertificateManager()
        {
            certificates = new Dictionary<string, Certificate>();

            // The constructor is the only place entries are added, so the table stays fixed for
            // the manager's lifetime. Dictionary.Add would throw on a repeated id.
            certificates.Add(
                key: "d0eo39",
                value: new Certificate(_id: "d0eo39", _blocked: false, _owner: Certificate.ownerType.App, _certResource: BridaZa.Properties.Resources.mycertprivatekey44, _password: "<CERT_PASSWORD_1>", _lenKey: 128, _lenTextToCrypt: 117)
            );

            certificates.Add(
                key: "h4f7gy",
                value: new Certificate(_id: "h4f7gy", _blocked: false, _owner: Certificate.ownerType.App, _certResource: BridaZa.Properties.Resources.mycertprivatekey40a, _password: "<CERT_PASSWORD_2>", _lenKey: 128, _lenTextToCrypt: 117)
            );

            certificates.Add(
                key: "ev0o54",
                value: new Certificate(_id: "ev0o54", _blocked: false, _owner: Certificate.ownerType.Serv, _certResource: BridaZa.Properties.Resources.publickey40s, _password: "<CERT_PASSWORD_3>", _lenKey: 128, _lenTextToCrypt: 117)
            );
            
            defaultCertApp = "h4f7gy";
            defaultCertServ = "ev0o54";
        }

        public RSACryptoServiceProvider getPrivateKey(string idCert = null)
        {
            if (idCert == null)
                idCert = defaultCertServ;

            Certificate cet;
            // TryGetValue leaves cet null for an unknown id. Together with the blocked check, this
            // makes the getter return null rather than throw.
            certificates.TryGetValue(key: idCert, value: out cet);
            if (cet == null || cet.blocked == true)
                return null;

            // The certificate is opened again from its bytes on every call. The as-cast yields
            // null when the key is not an RSACryptoServiceProvider.
            X509Certificate2 cethelper = new X509Certificate2(cet.certResource, cet.password);
            return cethelper.PrivateKey as RSACryptoServiceProvider;
        }

        public RSACryptoServiceProvider getPublicKey(string idCert = null)
        {
            if (idCert == null)
                idCert = defaultCertApp;

            Certificate cet;
            certificates.TryGetValue(key: idCert, value: out cet);
            if (cet == null || cet.blocked == true)
                return null;

            X509Certificate2 cethelper = new X509Certificate2(cet.certResource, cet.password);
            return cethelper.PublicKey.Key as RSACryptoServiceProvider;
        }

        public string decryptOn2(byte[] encrypted, string idCert)
        {
            RSACryptoServiceProvider key = getPrivateKey(idCert);
            Certificate cet;
            certificates.TryGetValue(key: idCert, value: out cet);
            if (key == null || cet == null)
                return null;

            byte[] dect;
            byte[] desfr;
            byte[] output = new byte[0];

            // Only whole lenKey-byte blocks are decrypted. Example: with lenKey 128, a 256-byte
            // input makes two Decrypt calls.
            while (encrypted.Length >= cet.lenKey)
            {
                desfr = encrypted.Take(cet.lenKey).ToArray();
                encrypted = encrypted.Skip(cet.lenKey).ToArray();
                // The false argument selects PKCS#1 v1.5 padding instead of OAEP, which matches
                // the Encrypt calls in this class.
                dect = key.Decrypt(desfr, false);
                output = output.Concat(dect).ToArray();
            }

            return Encoding.UTF8.GetString(output);
        }

        /// <summary>
        /// Empty input returns an empty string before any key is loaded. The Certificate is looked
        /// up only for a non-empty id, so a null id throws here even though getPrivateKey would
        /// fall back to the default.
        /// </summary>
        public string decrypt(byte[] encrypted, string idCert)
        {
            if (encrypted == null || encrypted.Length == 0)
                return "";

            RSACryptoServiceProvider key = getPrivateKey(idCert);
            Certificate cet = null;
            if (!String.IsNullOrEmpty(idCert))
                certificates.TryGetValue(key: idCert, value: out cet);

            if (key == null || cet == null)
                throw new System.ArgumentException("Niewłaściwy certyfikat.");

            int encryptedLen = encrypted.Length;
            int sliceLen = cet.lenKey;
            byte[] dect = new byte[sliceLen];
            byte[] desfr = new byte[sliceLen];
            // The buffer is sized to the ciphertext length. Because PKCS#1 padding makes each
            // block decrypt to fewer bytes than it had, the doubling loop below normally does not
            // run.
            byte[] output = new byte[encryptedLen];
            int readTotal = 0;
            int writeTotal = 0;

            do
            {
                if (readTotal + sliceLen > encryptedLen)  // koniec danych jeszcze nie przy ściśle granicy sliceLen
                {
                    sliceLen = (encryptedLen - readTotal);
                    Array.Resize(ref desfr, sliceLen);
                }
                System.Buffer.BlockCopy(encrypted, readTotal, desfr, 0, sliceLen);

                dect = key.Decrypt(desfr, false);

                while (writeTotal + dect.Length > output.Length)    // chwilowe rozszerzenie output, bo tu nie mamy Readera dla 2gb space
                {
                    Array.Resize(ref output, output.Length * 2);
                }
                System.Buffer.BlockCopy(dect, 0, output, writeTotal, dect.Length);
                writeTotal += dect.Length;

                readTotal += sliceLen;      // przesuń w lewo
            } while (readTotal < encryptedLen);      // nie skończyliśmy odczytu, przesuń powoli w kierunku        

            // Only the first writeTotal bytes are decoded, so the unused tail of the buffer never
            // reaches the string.
            return Encoding.UTF8.GetString(output, 0, writeTotal);
        }

        /// <summary>
        /// The string is encoded as UTF-8 before delegating, which is the encoding decrypt uses to
        /// restore it.
        /// </summary>
        public byte[] encrypt(string decrypted, string idCert)
        {
            byte[] toCrypt = Encoding.UTF8.GetBytes(decrypted);
            return encrypt(toCrypt, idCert);
        }

        public byte[] encryptOn2(byte[] decrypted, string idCert)
        {
            RSACryptoServiceProvider key = getPublicKey(idCert);
            Certificate cet;
            certificates.TryGetValue(key: idCert, value: out cet);
            if (key == null || cet == null)
                return null;

            byte[] enfr;
            byte[] ent;
            byte[] output = new byte[0];

            // Full chunks are cut while more than one chunk's worth remains, and the remainder is
            // encrypted last. Example: 250 bytes with 117 per chunk gives 117, 117 and 16, which
            // become three 128-byte blocks, 384 bytes in all.
            while (decrypted.Length > cet.lenTextToCrypt)
            {
                enfr = decrypted.Take(cet.lenTextToCrypt).ToArray();
                decrypted = decrypted.Skip(cet.lenTextToCrypt).ToArray();
                ent = key.Encrypt(enfr, false);
                output = output.Concat(ent).ToArray();
            }

            ent = key.Encrypt(decrypted, false);
            output = output.Concat(ent).ToArray();

            return output;
        }

        public byte[] encrypt(byte[] decrypted, string idCert)
        {
            // Empty input returns an empty array before any key is loaded. Id handling is the same
            // as in decrypt, so a null, empty, unknown or blocked id throws.
            if (decrypted == null || decrypted.Length == 0)
                return new byte[0];

            RSACryptoServiceProvider key = getPublicKey(idCert);
            Certificate cet = null;
            if (!String.IsNullOrEmpty(idCert))
                certificates.TryGetValue(key: idCert, value: out cet);

            if (key == null || cet == null)
                throw new System.ArgumentException("Niewłaściwy certyfikat.");

            int decryptedLen = decrypted.Length;
            int sliceLen = cet.lenTextToCrypt;
            byte[] enfr = new byte[sliceLen];
            byte[] ent = new byte[sliceLen];
            // Each chunk grows from at most 117 bytes to 128 when encrypted, so the buffer doubles
            // as needed and is trimmed at the end. Example: a 250-byte input doubles to 500 bytes
            // at the second block and is cut to 384.
            byte[] output = new byte[decryptedLen];
            int readTotal = 0;
            int writeTotal = 0;

            do
            {
                // When the current chunk reaches or passes the end of the input, sliceLen shrinks
                // to the bytes left and enfr is resized. This keeps stale bytes of the previous
                // chunk out of the last RSA call.
                if (readTotal + sliceLen >= decryptedLen)  // koniec danych jeszcze nie przy ściśle granicy sliceLen
                {
                    sliceLen = (decryptedLen - readTotal);
                    Array.Resize(ref enfr, sliceLen);
                }

                System.Buffer.BlockCopy(decrypted, readTotal, enfr, 0, sliceLen);
                ent = key.Encrypt(enfr, false);

                while (writeTotal + ent.Length > output.Length)    // chwilowe rozszerzenie output, bo tu nie mam Readera dla 2gb space
                {
                    Array.Resize(ref output, output.Length * 2);
                }
                System.Buffer.BlockCopy(ent, 0, output, writeTotal, ent.Length);
                writeTotal += ent.Length;

                readTotal += sliceLen;      // przesuń w lewo
            } while (readTotal < decryptedLen);      // nie skończyliśmy odczytu, przesuń powoli w kierunku  

            if (output.Length != writeTotal)
                Array.Resize(ref output, writeTotal);   // domknij
            return output;
        }

        /// <summary>
        /// Returns null for an unknown or blocked id. The signature covers the SHA-1 hash of the
        /// data, made with the certificate's private key.
        /// </summary>
        public byte[] sign(byte[] toSign, string idCertApp)
        {
            RSACryptoServiceProvider key = getPrivateKey(idCertApp);
            Certificate cet;
            certificates.TryGetValue(key: idCertApp, value: out cet);
            if (key == null || cet == null)
                return null;

            return key.SignData(toSign, new SHA1CryptoServiceProvider());
        }

        /// <summary>
        /// Returns false for a null, unknown or blocked id as well as for a mismatch. A signature
        /// from sign verifies only when idCert holds the matching public key, and both sides must
        /// use SHA-1.
        /// </summary>
        public bool verifySignature(byte[] toVerify, byte[] signature, string idCert)
        {
            if (idCert == null)
                return false;

            RSACryptoServiceProvider key = getPublicKey(idCert);
            Certificate cet;
            certificates.TryGetValue(key: idCert, value: out cet);
            if (key == null || cet == null)
                return false;

            return key.VerifyData(toVerify, new SHA1CryptoServiceProvider(), signature);
        }
    }
}
