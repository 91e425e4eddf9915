/*
 * Creates and verifies a 21-byte database identifier, sent as Base64: byte 0 is a check byte,
 * bytes 1 to 16 are a random GUID with three bytes masked, and bytes 17 to 20 are four checksum
 * bytes. Check undoes the masking and recomputes the checksum from the restored GUID.
 * GetTextForPeople shows the same bytes as 42 hex-like characters in dashed groups of six.
 */
using System;
using System.Linq;
using System.Text;

namespace BridaZa.ElementySystemu.License.Status
{
    public class DatabaseIdentity
    {
        /// <summary>
        /// Each of the first four bytes sums the GUID bytes in one column (k, k+4, k+8, k+12),
        /// wrapping modulo 256. The fifth byte is computed before the others are masked, from the
        /// sum of the four unmasked bytes; + binds tighter than ^, so the XOR applies to the whole
        /// sum.
        /// </summary>
        private static byte[] ChecksumFromGuid(byte[] guidBA)
        {
            byte[] ident = new byte[5];
            for (int i = 0; i < 4; i++)
            {
                ident[0] += guidBA[i*4 + 0];
                ident[1] += guidBA[i*4 + 1];
                ident[2] += guidBA[i*4 + 2];
                ident[3] += guidBA[i*4 + 3];
            }

            ident[4] = (byte)(ident[0] + ident[1] + ident[2] + ident[3] ^ 0x01);

            ident[0] ^= 0xF0;
            ident[1] ^= 0x3C;
            ident[2] ^= 0x66;
            ident[3] ^= 0x97;

            return ident;
        }
        /// <summary>
        /// Generuje nowy hash dla bazy danych.
        /// </summary>
        public static string Generate()
        {
            Guid guid = Guid.NewGuid();
            byte[] guidBA = guid.ToByteArray();
            byte[] ident = ChecksumFromGuid(guidBA);

            // The checksum is taken from the unmasked GUID, and XOR is its own inverse, so Check
            // restores these three bytes with the same stored checksum bytes.
            guidBA[4] ^= ident[3];
            guidBA[9] ^= ident[2];
            guidBA[14] ^= ident[1];

            byte[] bytes = new byte[21];
            bytes[0] = ident[4];
            Buffer.BlockCopy(guidBA, 0, bytes, 1, 16);
            Buffer.BlockCopy(ident, 0, bytes, 17, 4);

            // 21 bytes encode to exactly 28 Base64 characters with no padding.
            string identBase64 = Convert.ToBase64String(bytes);

            return identBase64;
        }
        /// <summary>
        /// Sprawdza poprawność hash'a bazy danych.
        /// </summary>
        /// <param name="dbIdentity">Tekstowy identyfikator bazy danych.</param>
        public static bool Check(string dbIdentity)
        {
            byte[] bytes;
            try
            {
                // A null or malformed string is caught and reported as invalid.
                bytes = Convert.FromBase64String(dbIdentity);
            }
            catch (Exception)
            {
                return false;
            }
            if (bytes.Length != 21)
                return false;

            byte[] guidBA = new byte[16];
            byte[] ident = new byte[5];

            Buffer.BlockCopy(bytes, 1, guidBA, 0, 16);
            Buffer.BlockCopy(bytes, 17, ident, 0, 4);
            ident[4] = bytes[0];

            guidBA[4]  ^= ident[3];
            guidBA[9]  ^= ident[2];
            guidBA[14] ^= ident[1];

            // All five bytes must match, including the check byte taken from position 0.
            return ChecksumFromGuid(guidBA).SequenceEqual(ident);
        }

        /// <summary>
        /// Throws on input that is not Base64, and Substring fails for identities shorter than 21
        /// bytes. The replacements run in order, so an original D is already K before B becomes D:
        /// "BD" turns into "BK" and then "DK".
        /// </summary>
        public static string GetTextForPeople(string dbIdentity, bool withDashes = true)
        {
            byte[] bytes = Convert.FromBase64String(dbIdentity);
            string text42 = BitConverter.ToString(bytes)
                .Replace("-", null)
                .Replace('D', 'K')
                .Replace('F', 'T')
                .Replace('B', 'D');

            if (withDashes)
            {
                // Seven groups of six characters joined by dashes give 48 characters in all.
                StringBuilder sb = new StringBuilder(42);
                for (int i = 0; i < 42; i += 6)
                {
                    if (i != 0)
                        sb.Append('-');
                    sb.Append(text42.Substring(i, 6));
                }
                return sb.ToString();
            }
            else
                return text42;
        }
    }
}
