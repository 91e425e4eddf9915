/*
 * Decodes HTML entities in imported text back into plain characters.
 */
using System.Web;

namespace DalbeBex.Insert.GT.Helpers
{
	public class SolvenoWebserviceTextDecoder : IImportedTextDecoder
	{
		public string Decode(string input)
		{
			return HttpUtility.HtmlDecode(input);
		}
	}
}
