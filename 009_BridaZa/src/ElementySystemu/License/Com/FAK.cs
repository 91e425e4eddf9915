/*
 * Encodes a string as hex text: a two-byte little-endian length, each character XORed with a
 * rolling key, then a one-byte sum checksum.
 */
using BridaZa.ElementySystemu.License.Status;

namespace BridaZa.ElementySystemu.License.Com
{
	static class FAK
	{
		public static string DecHex1(byte val)
		{
			return val.ToString("X2");
		}

		public static string LSCH(string str, uint xor1b_and_add)
		{
			uint xor1b = (xor1b_and_add >> 8) & 0xff;
			uint add = xor1b_and_add & 0xff;
			if (string.IsNullOrEmpty(str))
			{
				return "0000";
			}

			string ret;
			int len = str.Length + 1;
			if(len >= 65535)
			{
				len = 65535;
			}
			
			ret = DecHex1((byte)(len & 0x00ff));
			ret += DecHex1((byte)(len >> 8 & 0x00ff));

			// Example: "A" with key 0x0102 gives length 2 "0200", 0x41^1 "40", then checksum "41",
			// so "02004041".
			int hash = 0;
			len--;
			for (int i = 0; i < len; ++i)
			{
				hash += (byte)str[i];
				ret += DecHex1((byte)(((byte)str[i] ^ xor1b) & 0xff));
				xor1b += add;
			}
			ret += DecHex1((byte)(hash & 0x00ff));
			return ret;
		}
	}
}
