// Stand-in for the maker's hidden encoding of the messages exchanged with its native helper (kkkask.dll),
// which neither the repository nor this machine holds. Nothing is encoded or decoded here: each member
// refuses with the error CheckInternetCon.CallDll gives when the helper can't be run, so the identifier
// check ends in the failure its callers handle.
using System.Collections.Generic;
using BridaZa.Stuff.Exceptions;

namespace BridaZa.ElementySystemu.License.Com
{
	static class NumUpercase
	{
		public static string AllLow(Dictionary<string, string> values) => throw new KException(ErrorCodes.GENERAL_FAK_ERROR);

		public static string Uppercase(string text, int max) => throw new KException(ErrorCodes.GENERAL_FAK_ERROR);

		public static bool Lowercase(out string text, string encoded, uint key) => throw new KException(ErrorCodes.GENERAL_FAK_ERROR);

		public static Dictionary<string, string> AllUp(string text) => throw new KException(ErrorCodes.GENERAL_FAK_ERROR);
	}
}
