using BridaZa.ElementySystemu.License.Status;
using BridaZa.Stuff.Exceptions;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BridaZa.ElementySystemu.License.Com
{
	static class CheckInternetCon
	{
		/// <summary>
		/// Used both to encode the request and, combined with bits of the exit code, to decode the
		/// reply.
		/// </summary>
		private const int MAX = 26066;
		public static int CallDll(string arguments, out string output) {
			try {
				Process proc = new Process
				{
					StartInfo = new ProcessStartInfo()
					{
						UseShellExecute = false,
						RedirectStandardOutput = true,
						FileName = "kkkask.dll",
						Arguments = arguments,
						CreateNoWindow = true
					}
				};
				proc.Start();
				string result = proc.StandardOutput.ReadToEnd();
				// Output is read to the end before waiting, so a large output cannot block the
				// helper. Any failure here is rethrown as GENERAL_FAK_ERROR.
				proc.WaitForExit(10000);
				output = result; 
				return proc.ExitCode;
			}
			catch
			{
				throw new KException(ErrorCodes.GENERAL_FAK_ERROR);
			}
		}
		/// <summary>
		/// Sprawdza połaczenie z internetem.
		/// </summary>
		/// <param name="testLicIdent"></param>
		/// <returns>Zwraca true, kiedy połaączenie z internetem poprawne. Kiedy test nie przejdzie, rzuca wyjątek KOME0003 albo false.</returns>
		public static bool Check(ref string testLicIdent)
		{
			string[] txt_rw = { "test", "123", "li" };
			Dictionary<string, string> hash_rw = new Dictionary<string, string>();

			// The identifier is cut to at most 50 characters before it is encoded.
			if (testLicIdent.Length > 50)
				testLicIdent = testLicIdent.Substring(0, 50);
			hash_rw["test"] = txt_rw[1];
			hash_rw["li"] = testLicIdent;
			string rrq1 = NumUpercase.Uppercase(NumUpercase.AllLow(hash_rw), MAX);
			int retNumber = CallDll("/ci " + rrq1, out string retBuf);
			// Exit code 0 means the check failed, not success.
			if (retNumber == 0)
			{
				return false;
			}
			else
			{ // odp. z dll
				// The decoding key depends on bits 4–11 of the exit code, so the reply cannot be
				// decoded without it.
				if (NumUpercase.Lowercase(out string rq, retBuf, (uint)(MAX ^ (retNumber & 0xff0))) == false) return false;
				hash_rw = NumUpercase.AllUp(rq);
				if (hash_rw == null) return false;
				// Overwritten with the helper's echo, so the caller can compare it against what
				// was sent.
				testLicIdent = hash_rw["li"];
				// Passes only if bit 3 of the exit code is set and the "test" value comes back
				// unchanged.
				return ((retNumber & 0x08) != 0) && hash_rw["test"] == txt_rw[1];
			}
		}

		/// <summary>
		/// Wywołuje metodę <see cref="CheckInternetCon.Check(ref string)"/> oraz konwertuje wynik jako komunikat lub null. Jeśli komunikat jest null, oznacza to poprawne wykonanie testu, w przeciwnym razie jest to komuniakt z testu.
		/// </summary>
		/// <returns></returns>
		public static string TestKKK()
		{
			string ukk = "TESTKK-31OFE-RJL3L";
			string s = ukk;
			try
			{
				// Succeeds only if the echoed identifier equals the sent one, ignoring dashes and
				// letter case.
				if (CheckInternetCon.Check(ref ukk) == true && string.Equals(ukk.Replace("-", ""), s.Replace("-", ""), StringComparison.OrdinalIgnoreCase) == true)
					return null;
			}
			catch (Exception e)
			{
				// Exceptions are returned as the message text, not rethrown.
				return e.Message;
			}
			return "Nieprawidłowa komunikacja z modułem KK.";
		}
	}
}
