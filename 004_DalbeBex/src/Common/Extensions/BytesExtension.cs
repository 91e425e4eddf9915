using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DalbeBex.Common.Extensions
{
    /// <summary>
    /// Klasa z dodadkowymi metodami rozszerzającymi dla klasy byte[]
    /// </summary>
    public static class BytesExtension
    {
        /// <summary>
        /// Neither array may be null. The result is a new array holding first's bytes followed by
        /// second's, so lengths 3 and 2 give a 5-byte array.
        /// </summary>
        public static byte[] ConcatByteArray(byte[] first, byte[] second)
        {
            byte[] ret = new byte[first.Length + second.Length];
            System.Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            System.Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }

        /// <summary>
        /// Each array is copied in turn at the running offset. An empty argument list yields an
        /// empty array, and a null element throws.
        /// </summary>
        public static byte[] ConcatByteArrays(params byte[][] arrays)
        {
            byte[] ret = new byte[arrays.Sum(
                x => x.Length)];
            System.Int32 offset = 0;
            foreach (byte[] data in arrays)
            {
                System.Buffer.BlockCopy(data, 0, ret, offset, data.Length);
                offset += data.Length;
            }
            return ret;
        }

        /// <summary>
        /// Łączy się z tablicą przekazaną w parametrze
        /// </summary>
        public static byte[] Concat(this byte[] first, byte[] second)
        {
            return ConcatByteArray(first, second);
        }

        /// <summary>
        /// Metoda rozszerza klasę byte[] o mozliwość użycia metody CompressGZip
        /// </summary>
        public static byte[] CompressGZip(this byte[] data)
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            // The GZip stream must be disposed before the output is read, because disposing writes
            // the final block and trailer. MemoryStream.ToArray still works after the stream is
            // closed.
            using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
            {
                inputStream.CopyTo(gZipStream);
            }
            return outputStream.ToArray();
        }

        /// <summary>
        /// Metoda rozszerza klasę byte[] o mozliwość użycia metody CompressDeflate
        /// </summary>
        public static byte[] CompressDeflate(this byte[] data)
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            // Raw Deflate output has no GZip header, so it must be read back with
            // DecompressDeflate, not DecompressGZip.
            using (var gZipStream = new DeflateStream(outputStream, CompressionMode.Compress))
            {
                inputStream.CopyTo(gZipStream);
            }
            return outputStream.ToArray();
        }

        public static byte[] DecompressGZip(this byte[] data)
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            // Input must be a complete GZip stream, such as CompressGZip produces, or reading
            // throws.
            using var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress);
            gZipStream.CopyTo(outputStream);
            return outputStream.ToArray();
        }

        /// <summary>
        /// Metoda rozszerza klasę byte[] o mozliwość użycia metody DecompressDeflate (zdeflatowaną trzeba otworzyć tą metodą)
        /// </summary>
        public static byte[] DecompressDeflate(this byte[] data)
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            using var gZipStream = new DeflateStream(inputStream, CompressionMode.Decompress);
            gZipStream.CopyTo(outputStream);
            return outputStream.ToArray();
        }

        /// <summary>
        /// Metoda rozszerza klasę byte[] o mozliwość użycia metody Encrypt
        /// </summary>
        public static byte[] Encrypt(this byte[] dataToEncrypt, string passPhrase)
        {
            return DalbeBex.Encryption.BytesEncryption.Encrypt(dataToEncrypt, passPhrase);
        }

        /// <summary>
        /// Metoda rozszerza klasę byte[] o mozliwość użycia metody Decrypt
        /// </summary>
        public static byte[] Decrypt(this byte[] dataToDecrypt, string passPhrase)
        {
            return DalbeBex.Encryption.BytesEncryption.Decrypt(dataToDecrypt, passPhrase);
        }
    }
}
