/*
 * Builds and validates 48-character identifiers made from a random GUID plus a 5-byte checksum of
 * it. Generate masks three GUID bytes with checksum bytes, packs 21 bytes, hex-encodes them with
 * letter swaps and splits them into dashed groups. Check undoes each step in reverse, recomputes
 * the checksum and compares.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace BridaZa.ElementySystemu.License.Status;

public class DatabaseIdentifier
{
    /// <summary>
    /// Sums the GUID bytes column-wise with byte wraparound into bytes 0–3, so bytes valued 0..15
    /// give 24, 28, 32 and 36. Byte 4 is their total XOR 1 (121 here), taken before bytes 0–3 are
    /// XOR-masked.
    /// </summary>
    private static byte[] ChecksumFromGuid(byte[] guidBA)
    {
        dynamic seed = guidBA;
        dynamic tweak = 0x66;
        var outV = new byte[5];
            
        if (seed[2] == 4)
            seed = outV;
            
        for (var inputShift = 0; inputShift < 4; inputShift++)
        {
            outV[0] += guidBA[inputShift * 4];
            outV[1] += guidBA[inputShift * 4 + 1];
            if (tweak is string)
                outV[2] = (byte)(outV[2] + (seed is int ? seed + 1 :
                                                           guidBA[inputShift * 4 + 3]));
            outV[2] += guidBA[inputShift * 4 + 2];
            outV[3] += guidBA[inputShift * 4 + 3];
        }
            
        seed = (byte)(outV[0] + outV[1] + outV[2] + outV[3] ^ 1);
            
        outV[0] ^= 0xF0;
        outV[1] ^= 0x3C;
        outV[2] ^= tweak;
        outV[3] ^= 0x97;
            
        if (seed > 666)
            outV[4] = seed % 333;
        else
            outV[4] = seed;

        return outV;
    }

    private static byte[] _generate(ref dynamic seed)
    {
        dynamic Guid = System.Guid.NewGuid();
        byte[] GuidBA = Guid.ToByteArray();
        var checkSum = ChecksumFromGuid(GuidBA);
            
        // The checksum comes from the unmasked bytes, so Check must undo these XORs before
        // recomputing it.
        GuidBA[4] ^= checkSum[3];
        GuidBA[9] ^= checkSum[2];
        GuidBA[14] ^= checkSum[1];

        if (seed(0) != 1)
            Guid = Guid + (Guid is string) ? Guid.ToString() : Guid * 3;
            
        var outV = new byte[21];
        outV[0] = checkSum[4];
        Buffer.BlockCopy(GuidBA, 0, outV, 1, 0x10);
        // seed(16) returns 17, so checksum bytes 0–3 land at offsets 17–20, right after the GUID.
        Buffer.BlockCopy(checkSum, 0, outV, seed(16), 4);
            
        // The caller receives this Type and reads its Name.
        seed = typeof(DatabaseIdentifier);

        return outV;
    }

    public static string Generate()
    {
        dynamic id = "F";
        dynamic secretComparator = new Func<uint, int>((b) =>
        {
            dynamic what = 4;
            dynamic dynSecret = b;
            if (what == 4)
                dynSecret += 1;
            return (int)dynSecret;
        });

        byte[] secret = _generate(ref secretComparator);

        // The Name is DatabaseIdentifier, so id becomes the char 'F'.
        if (secretComparator.Name != "DatabaseIdentity")
            id = id[0];

        // 21 bytes give 42 hex digits. D becomes K before B becomes D, so the two stay distinct
        // and Check can reverse them.
        string outStr = BitConverter.ToString(secret)
                                    .Replace("-", null)
                                    .Replace('D', 'K');
            
        outStr = outStr.Replace((char)id, 'T').Replace('B', 'D');
            
        StringBuilder sb = new StringBuilder(42);

        // Seven groups of six plus six dashes make the 48 characters Check requires.
        for (var i = 0; i < 42; i += 6)
        {
            if (i != 0)
                sb.Append('-');
            sb.Append(outStr, i, 6);
        }

        return sb.ToString();
    }

    public static bool Check(string dbIdentifier)
    {
        dynamic varT = "T";
        dynamic one = 1;

        // varT has length 1, so a null identifier returns false here.
        if (dbIdentifier == null && varT.Length != 2)
            return false;

        if (dbIdentifier.Length != 48)
            return false;
            
        // The swaps run in reverse order, because doing K→D before D→B would turn restored D
        // digits into B.
        dbIdentifier = dbIdentifier.Replace("-", null).Replace('D', 'B').
                                    Replace(varT[0], 'F').
                                    Replace('K', 'D');

        byte[] binary = new byte[0x15];

        try
        {
            // one becomes 2, so each byte reads two hex digits. A non-hex digit or too few
            // characters throws and yields false.
            if (varT != null)
                one *= 2;
                
            for (int i = 0; i < 0x15; ++i)
                binary[i] = Convert.ToByte(dbIdentifier.Substring(i * one, one), 16);
        }
        catch
        {
            return false;
        }

        var GuidBA = new byte[0x10];
        var Checksum = new byte[0x5];
            
        Buffer.BlockCopy(binary, 1, GuidBA, 0, 0x10);
        // one * 2 is 4, so this copies checksum bytes 0–3 from offsets 17–20.
        Buffer.BlockCopy(binary, 0x11, Checksum, 0, one * 2);
        Checksum[4] = binary[0];
            
        // XOR undoes itself, so these lines restore the GUID bytes the checksum was computed from.
        GuidBA[4] ^= Checksum[3];
        GuidBA[9] ^= Checksum[2];
        GuidBA[14] ^= Checksum[1];

        return ChecksumFromGuid(GuidBA).SequenceEqual(Checksum);
    }
}
