using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.Win32;

namespace DalbeBex.Webservice
{
	public static class AdressDecoder
	{
		public static Dictionary<string, string> StringParameterToDic(string query)
		{
			// zwraca kolekcję (klucz; wartość) z query. 
			// ?key1=value1&key2=value2
			// w przypadku adresu:
			// ?mod=func1&op=2669a
			// zwraca kolekcję (mod; func1), (op; 2669a)
			
			var matches = Regex.Matches(query, @"([^?=&]+)(=([^&]*))?").Cast<Match>();
			// A key with no "=" maps to an empty string; a repeated key makes ToDictionary throw.
			return matches.ToDictionary(x => x.Groups[1].Value,
															x => HttpUtility.UrlDecode(x.Groups[3].Value));
		}
	}
}
