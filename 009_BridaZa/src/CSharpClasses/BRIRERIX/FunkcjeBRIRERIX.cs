/*
 * Static helpers for the activation code. They convert times to minute and day counts from the
 * fixed DATA_ZERO epoch or to Unix seconds, convert single hex bytes, and read and write the "NV"
 * name=value text format. They also cover a length-prefixed XOR hex string encoding (LSCH) with a
 * one-byte checksum, a five-character DWORD packing with a three-bit check and a masked 32-bit
 * answer word. The rest handle command-line lookup, bit-string/hex conversion and string values in
 * the 32-bit registry view. The LSCH codec builds on DecHex1 and HexDec1, and the day and Unix
 * conversions route through the minute functions; every member is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

namespace CSharpClasses.BRIRERIX
{
    class FunkcjeBRIRERIX
    {
        /// <summary>
        /// Epoch for all minute and day counts below; dates before it yield negative counts.
        /// </summary>
        public static readonly DateTime DATA_ZERO = new DateTime(2008, 1, 1);

        public static DateTime GetTimeGMT()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// ToLocalTime treats Kind Unspecified as UTC, so values built from DATA_ZERO convert as
        /// GMT.
        /// </summary>
        public static DateTime TimeGMTToLocal(DateTime CzasGMT)
        {
            return CzasGMT.ToLocalTime();
        }

        /// <summary>
        /// Whole minutes since DATA_ZERO, truncated toward zero by the int cast; the subtraction
        /// ignores the argument's Kind.
        /// </summary>
        public static int data_na_minutyOdZ(DateTime CzasGMT)
        {
            TimeSpan span = CzasGMT - DATA_ZERO;
            return (int)span.TotalMinutes;
        }

        public static DateTime minutyOdZ_na_date(int minutyOdZ)
        {
            return DATA_ZERO.AddMinutes(minutyOdZ);
        }

        public static int data_na_dniOdZ(DateTime CzasGMT)
        {
            // Integer division by 1440 minutes drops the time of day, e.g. 2000 minutes gives day
            // 1.
            return data_na_minutyOdZ(CzasGMT) / (24 * 60);
        }

        public static DateTime dniOdZ_na_date(int dniOdZ)
        {
            return DATA_ZERO.AddMinutes(dniOdZ * 24 * 60);
        }

        public static int minutyOdZ_na_dniOdZ(int minutyOdZ)
        {
            return minutyOdZ / (24 * 60);
        }

        public static int dniOdZ_na_minutyOdZ(int dniOdZ)
        {
            return dniOdZ * (24 * 60);
        }

        /// <summary>
        /// Unix epoch used by the phptime conversions, counted in seconds.
        /// </summary>
        public static readonly DateTime PHP_DATA_ZERO = new DateTime(1970, 1, 1);

        public static DateTime phptime_na_date(long phptime)
        {
            return PHP_DATA_ZERO.AddSeconds(phptime);
        }

        public static long data_na_phptime(DateTime CzasGMT)
        {
            TimeSpan span = CzasGMT - PHP_DATA_ZERO;
            return (long)span.TotalSeconds;
        }

        /// <summary>
        /// Goes through a DateTime, so partial minutes are truncated as in data_na_minutyOdZ.
        /// </summary>
        public static int phptime_na_minutyOdZ(long phptime)
        {
            return data_na_minutyOdZ(phptime_na_date(phptime));
        }

        #region Konwersje string<->Int

        public static string DecHex1(byte val)
        {
            // Always two uppercase hex digits, e.g. 10 gives "0A".
            return val.ToString("X2");
        }

        public static byte HexDec1(string hexByte)
        {
            // Accepts one or two hex digits; longer, empty or non-hex input throws, which
            // DecodeStringFromLSCH turns into a false result.
            if (hexByte.Length > 2) throw new ArgumentOutOfRangeException();
            return byte.Parse(hexByte, NumberStyles.HexNumber);
        }

        #endregion

        /// <summary>
        /// Writes "NV" then key=value| for each entry in dictionary order. Backslashes are doubled
        /// before pipes are escaped, so the two escapes stay distinct, e.g. {a: "x|y"} gives
        /// "NVa=x\|y|". Keys are written unescaped and a null value becomes empty.
        /// </summary>
        public static string ConvertToLSNV(Dictionary<string, string> strings_table)
        {
            string res = "NV";
            string val;

            foreach (KeyValuePair<string, string> kv in strings_table)
            {
                val = (kv.Value == null) ? "" : kv.Value.Replace(@"\", @"\\").Replace("|", @"\|");
                res += kv.Key + "=" + val + "|";
            }

            return res;
        }

        // Nazwy nie powinny zawierać '=' ani '|'
        static string FindLSNVNameToken(ref string str, ref int findpos)
        {
            // Reads the name up to the next '=' and moves findpos past it; with no '=' left
            // findpos becomes -1, which ConvertFromLSNV treats as malformed.
            int pos = str.IndexOf('=', findpos);
            if (pos == -1)
            {
                findpos = -1;
                return "";
            }

            int startpos = findpos;
            findpos = pos + 1;

            return str.Substring(startpos, pos - startpos);
        }

        static string FindLSNVValueToken(ref string str, ref int findpos)
        {
            // An empty value is a '|' directly after '='.
            if (str[findpos] == '|')
            {
                findpos++;
                return "";
            }

            int pos = findpos;
            do
            {
                // Skips any '|' whose previous character is a backslash, so an escaped pipe stays
                // inside the value.
                pos = str.IndexOf('|', pos + 1);
                if (pos == -1)
                {
                    findpos = -1;
                    return "";
                }
            }
            while (str[pos - 1] == '\\');

            int startpos = findpos;
            findpos = pos + 1;

            // Reverses ConvertToLSNV's escaping, e.g. x\|y becomes x|y.
            return str.Substring(startpos, pos - startpos).Replace(@"\\", @"\").Replace(@"\|", "|");
        }

        public static Dictionary<string, string> ConvertFromLSNV(string str, Dictionary<string, string> strings = null)
        {
            // Five characters is the shortest valid text, "NVa=|". Null, shorter text or a missing
            // "NV" prefix gives null, as does a malformed entry later on.
            if (str == null || str.Length < 5 || str.Substring(0, 2) != "NV") return null;

            // A passed dictionary is filled in place and returned; a repeated name keeps its last
            // value.
            Dictionary<string, string> res = strings ?? new Dictionary<string, string>();

            int size = str.Length;
            int pos = 2;

            while (pos < size)
            {
                string sname = FindLSNVNameToken(ref str, ref pos);  if (pos == -1) return null;
                string sval = FindLSNVValueToken(ref str, ref pos);  if (pos == -1) return null;
                res[sname] = sval;
            }

            return res;
        }

        public static string CodeStringToLSCH(string str, uint xor1b, uint xoradd)
        {
            // Null or empty text encodes as the zero-length header alone.
            if (string.IsNullOrEmpty(str)) return "0000";

            string result;
            // The stored length counts one extra for the checksum byte and is capped at 0xffff. It
            // is written low byte first, e.g. "A" gives length 2 and header "0200".
            int len = str.Length + 1;
            if (len >= 0xffff) len = 0xffff;

            result = DecHex1((byte)(len & 0xff));
            result += DecHex1((byte)((len >> 8) & 0xff));

            int checksum = 0;
            len--;

            // Only the low byte of each character is encoded. The XOR key advances by xoradd per
            // character, and only its low 8 bits take effect. With both keys 0, "A" encodes as
            // "02004141": header, 41, then checksum 41.
            for (int p = 0; p < len; p++)
            {
                checksum += (byte)str[p];
                result += DecHex1((byte)(((byte)str[p] ^ xor1b) & 0xff));
                xor1b += xoradd;
            }

            // The checksum is the low byte of the sum of the plain bytes, so it verifies the
            // decoded text rather than the hex.
            result += DecHex1((byte)(checksum & 0xff));

            return result;
        }

        /// <summary>
        /// Splits one key: bits 8–15 give the starting XOR byte and bits 0–7 the step, e.g. 0x0305
        /// gives start 3, step 5.
        /// </summary>
        public static string CodeStringToLSCH(string str, uint xor1b_and_add)
        {
            return FunkcjeBRIRERIX.CodeStringToLSCH(str, (xor1b_and_add >> 8) & 0xffu, xor1b_and_add & 0xffu);
        }

        /// <summary>
        /// Reverses CodeStringToLSCH with the same keys. It returns false on short input, bad hex,
        /// a length beyond the text or a checksum mismatch. With cut set, the consumed record is
        /// removed from str so consecutive records can be read in turn.
        /// </summary>
        public static bool DecodeStringFromLSCH(out string result, ref string str, uint xor1b, uint xoradd, bool cut = false)
        {
            result = string.Empty;

            if (str == null || str.Length < 4) return false;

            try
            {
                int len = HexDec1(str.Substring(0, 2)) + (HexDec1(str.Substring(2, 2)) << 8);
                string res = "";

                if (len > 0)
                {
                    // The header plus len bytes must fit, which takes (len + 2) * 2 hex
                    // characters.
                    if ((len + 2) * 2 > str.Length) return false;

                    // Turns the byte count into the index of the checksum's hex pair: for
                    // "02004141", len 2 becomes 6.
                    len = (len - 1) * 2 + 4;
                    uint checksum = 0;

                    for (int p = 4; p < len; p += 2)
                    {
                        uint c = (uint)((FunkcjeBRIRERIX.HexDec1(str.Substring(p, 2)) ^ xor1b) & 0xff);
                        res += ((char)c).ToString();
                        checksum += c;
                        xor1b += xoradd;
                    }

                    if (FunkcjeBRIRERIX.HexDec1(str.Substring(len, 2)) != (checksum & 0xff)) return false;
                }
                else len = 2;

                // For a zero-length header len is 2, so cutting removes just the four header
                // characters. Otherwise the checksum pair goes too, e.g. 8 characters for
                // "02004141".
                if (cut) str = str.Substring(len + 2);
                result = res;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static bool DecodeStringFromLSCH(out string result, ref string str, uint xor1b_and_add, bool cut = false)
        {
            return FunkcjeBRIRERIX.DecodeStringFromLSCH(out result, ref str, (xor1b_and_add >> 8) & 0xffu, xor1b_and_add & 0xffu, cut);
        }

        /// <summary>
        /// Packs 32 bits into five characters: four 7-bit groups, low first, then the top 4 bits
        /// with a 3-bit check. Each group is offset by 42, and values from 92 upward are shifted
        /// past '\' and '|', so the output never contains the NV escape or separator characters.
        /// For example, 0 packs to "*****".
        /// </summary>
        public static string PackDWORDToStr5(uint val)
        {
            string res = "";
            uint c;
            uint xorch = 0;

            c = (uint)((val & 0x7f) + 42);
            xorch += c;
            if (c >= 92) c++;
            if (c >= 124) c += 68;
            res += ((char)c).ToString();

            c = (uint)(((val >> 7) & 0x7f) + 42);
            xorch += c;
            if (c >= 92) c++;
            if (c >= 124) c += 68;
            res += ((char)c).ToString();

            c = (uint)(((val >> 14) & 0x7f) + 42);
            xorch += c;
            if (c >= 92) c++;
            if (c >= 124) c += 68;
            res += ((char)c).ToString();

            c = (uint)(((val >> 21) & 0x7f) + 42);
            xorch += c;
            if (c >= 92) c++;
            if (c >= 124) c += 68;
            res += ((char)c).ToString();

            c = (uint)((val >> 28) & 0x0f);
            xorch += c;
            // Bits 4–6 of the fifth group carry the low three bits of the sum of the four offset
            // groups and the top nibble.
            c = (uint)((c | ((xorch << 4) & (7 << 4))) + 42);
            if (c >= 92) c++;
            if (c >= 124) c += 68;
            res += ((char)c).ToString();

            return res;
        }

        /// <summary>
        /// Undoes the shifts in reverse order and the offset of 42; a wrong length or failed check
        /// returns false with val set to 0x80000000.
        /// </summary>
        public static bool UnpackDWORDFromStr5(string str, out uint val)
        {
            if (str == null || str.Length != 5)
            {
                val = 0x80000000u;
                return false;
            }

            int xorch = 0;
            uint v1;
            uint c = (uint)str[0];
            if (c > 124) c -= 68;
            if (c > 92) c--;
            xorch += (int)c;
            v1 = c - 42;

            c = (uint)str[1];
            if (c > 124) c -= 68;
            if (c > 92) c--;
            xorch += (int)c;
            v1 = v1 | ((c - 42) << 7);

            c = (uint)str[2];
            if (c > 124) c -= 68;
            if (c > 92) c--;
            xorch += (int)c;
            v1 = v1 | ((c - 42) << 14);

            c = (uint)str[3];
            if (c > 124) c -= 68;
            if (c > 92) c--;
            xorch += (int)c;
            v1 = v1 | ((c - 42) << 21);

            c = (uint)str[4];
            if (c > 124) c -= 68;
            if (c > 92) c--;
            c = (uint)(c - 42);
            // Recomputes the check: the sum of the four restored characters plus the top nibble
            // must match bits 4–6 in its low three bits.
            if ((((xorch + (int)(c & 0x0f)) ^ (int)(c >> 4)) & 0x07) != 0)
            {
                val = 0x80000000u;
                return false;
            }

            v1 |= (uint)((c & 0x0f) << 28);
            val = v1;

            return true;
        }

        /// <summary>
        /// Sets bit 31 as a validity flag and places Type7b at bit 24, Data8b at bit 16 and Data16b
        /// in the low half. It then XORs with a fixed mask that UnpackReturnAnswer112 removes
        /// again.
        /// </summary>
        public static uint PackReturnAnswer112(byte Type7b, byte Data8b, ushort Data16b)
        {
            return (uint)((0x80000000u | ((uint)Type7b << 24) | ((uint)Data8b << 16) | Data16b) ^ 0x3694EC95u);
        }

        public static bool UnpackReturnAnswer112(uint Answer112, out byte Type7b, out byte Data8b, out ushort Data16b)
        {
            Answer112 ^= 0x3694EC95u;

            // A word that lacks bit 31 after unmasking is rejected, with all outputs zero.
            if ((Answer112 & 0x80000000u) != 0)
            {
                Type7b = (byte)((Answer112 >> 24) & 0x7f);
                Data8b = (byte)((Answer112 >> 16) & 0xff);
                Data16b = (ushort)(Answer112 & 0xffff);
                return true;
            }
            else
            {
                Type7b = Data8b = 0;
                Data16b = 0;
                return false;
            }
        }

        /// <summary>
        /// Scans the arguments after the executable path and returns the rest of the first one that
        /// starts with ParamBegin (ordinal, case-sensitive). Arguments shorter than two characters
        /// are skipped. For example, with ParamBegin "/d:" the argument "/d:42" gives "42".
        /// </summary>
        public static bool GetCommandLineParamData(string ParamBegin, out string ParamValue)
        {
            string[] args;
            string arg;

            args = Environment.GetCommandLineArgs();

            for (int Step = 1; Step < args.Length; Step++)
            {
                arg = args[Step];

                if (arg.Length >= 2)
                {
                    if (arg.Substring(0, Math.Min(ParamBegin.Length, arg.Length)) == ParamBegin)
                    {
                        ParamValue = arg.Substring(ParamBegin.Length);
                        return true;
                    }
                }
            }

            ParamValue = "";
            return false;
        }

        /// <summary>
        /// Each run of four characters becomes one hex digit, with the first character as bit 0.
        /// Any character other than '1' counts as 0, and a shorter last run is still emitted, e.g.
        /// "0001" gives "8" and "11111" gives "f1".
        /// </summary>
        public static string BinStrToHexB(string BinStr, bool upperCase = false)
        {
            if (BinStr == null) return string.Empty;

            string Result = string.Empty;
            char letter = upperCase ? 'A' : 'a';
            int val = 0, p = 1;

            for (int i = 0; i < BinStr.Length; i++)
            {
                if (BinStr[i] == '1') val |= p;
                p <<= 1;
                if ((p & 0xf) == 0)
                {
                    p = 1;
                    Result += (char)(val > 9 ? (letter + val - 10) : ('0' + val));
                    val = 0;
                }
            }

            if (p != 1) Result += (char)(val > 9 ? (letter + val - 10) : ('0' + val));

            return Result;
        }

        /// <summary>
        /// Expands each digit to four characters, bit 0 first, so "8" gives "0001" and the result
        /// is always four times the input length.
        /// </summary>
        public static string HexBToBinStr(string HexB)
        {
            if (HexB == null) return string.Empty;

            string Result = string.Empty;
            int v, p;

            for (int i = 0; i < HexB.Length; i++)
            {
                v = HexB[i] > '9' ? (HexB[i] ^ 0x20) - 'a' + 10 : HexB[i] - '0';
                for (p = 1; (p & 0xf) != 0; p <<= 1)
                    Result += ((v & p) != 0 ? "1" : "0");
            }

            return Result;
        }

        //ścieżka pełna do programu
        public static string GetApplicationExePath()
        {
            return Assembly.GetEntryAssembly().Location;
        }

        /// <summary>
        /// Reads through the 32-bit registry view and accepts only a value of kind String. A
        /// missing key or value, or any exception, yields false with an empty string.
        /// </summary>
        public static bool Reg32GetStringValue(RegistryHive root, string keypath, string valuename, out string value)
        {
            value = string.Empty;
            bool result = false;

            try
            {
                RegistryKey keyroot = RegistryKey.OpenBaseKey(root, RegistryView.Registry32);
                if (keyroot != null)
                {
                    RegistryKey key = keyroot.OpenSubKey(keypath, true);
                    if (key != null)
                    {
                        object val = key.GetValue(valuename, null);
                        if (val != null)
                            if (key.GetValueKind(valuename) == RegistryValueKind.String)
                            {
                                value = (string)val;
                                result = true;
                            }

                        key.Close();
                    }

                    keyroot.Close();
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Writes only into a key that already exists, since OpenSubKey does not create one;
        /// returns false when the key is missing or any exception occurs.
        /// </summary>
        public static bool Reg32SetStringValue(RegistryHive root, string keypath, string valuename, string value)
        {
            bool result = false;

            try
            {
                RegistryKey keyroot = RegistryKey.OpenBaseKey(root, RegistryView.Registry32);
                if (keyroot != null)
                {
                    RegistryKey key = keyroot.OpenSubKey(keypath, true);

                    if (key != null)
                    {
                        key.SetValue(valuename, value);
                        key.Close();
                        result = true;
                    }

                    keyroot.Close();
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
