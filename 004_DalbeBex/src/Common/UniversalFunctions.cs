using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Threading;
using System.Windows.Threading;

namespace DalbeBex.Common {
	public static class UniversalFunctions {
		/// <summary>Runs a program, waits for it and returns what it wrote to its output and error streams.</summary>
		/// <param name="codePage">Code page of the program's console output (e.g. 852 for cmd.exe in Polish Windows).</param>
		public static int RunProcessAndReadOutput(string fileName, string arguments, out string output, out string error, int codePage)
		{
			var startInfo = new ProcessStartInfo(fileName, arguments) {
				UseShellExecute = false, CreateNoWindow = true,
				RedirectStandardOutput = true, RedirectStandardError = true
			};
			try {
				startInfo.StandardOutputEncoding = startInfo.StandardErrorEncoding = System.Text.Encoding.GetEncoding(codePage);
			} catch (ArgumentException) { } catch (NotSupportedException) { }
			using (Process process = Process.Start(startInfo)) {
				var errorTask = process.StandardError.ReadToEndAsync();
				output = process.StandardOutput.ReadToEnd();
				error = errorTask.Result;
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		/// <summary>Returns a part of a string.</summary>
		/// <param name="str">The string.</param>
		/// <param name="startIndex">Int. The index of the starting character to be copied.</param>
		/// <param name="length">Optional int. The number of characters to be copied.</param>
		/// <returns>String with the substring, which is empty when any parameter is not proper.</returns>
		public static string SubstringWE(this string str, int startIndex, int length = int.MaxValue)
		{
			// The length is clamped to what remains, so "abcdef".SubstringWE(4, 10) gives "ef",
			// and startIndex equal to Length gives an empty string. A null str throws unless
			// startIndex or length is negative.
			return (startIndex < 0 || length < 0 || startIndex > str.Length) ? String.Empty : str.Substring(startIndex, length > str.Length - startIndex ? str.Length - startIndex : length);
		}

		//RSHash function
		/// <summary>Hashing function.</summary>
		/// <param name="str">The string.</param>
		/// <returns>The hash.</returns>
		public static int GetHashRS(this string str)
		{
			// unchecked keeps the multiplications wrapping even in checked builds. Because a
			// changes with every character, character order affects the result, and an empty
			// string hashes to 0.
			unchecked {
				int b = 378551;
				int a = 63689;
				int hash = 0;

				for (int i = 0; i < str.Length; i++){
					hash = hash * a + str[i].GetHashCode();
					a *= b;
				}
				return hash;
			}
		}

		/// <summary>Shorter than <c>SubstringWE</c> with '…' at the end</summary>
		/// <param name="str">The string.</param>
		/// <param name="startIndex">Int. The index of the starting character to be copied.</param>
		/// <param name="length">Optional int. The number of characters to be copied.</param>
		/// <returns>String with the substring, which is empty when any parameter is not proper.</returns>
		public static string SubStringSTAAD(this string str, int startIndex, int length = int.MaxValue)
		{
			// When the requested length fits, the last kept character becomes '…' and the length
			// is unchanged: "abcdef" with (0, 4) gives "abc…", and (0, 6) gives "abcde…". A longer
			// length, including the default, gives "abcdef" with no ellipsis. A length of 0 gives
			// just "…".
			return (startIndex < 0 || length < 0 || startIndex > str.Length) ? String.Empty : (length <= str.Length - startIndex) ? SubstringWE(str, startIndex, length - 1) + '…' : SubstringWE(str, startIndex, length);
		}
		/// <summary>Returns directory with backslash at the end</summary>
		/// <param name="dir">The directory.</param>
		public static string BackslashEnding(string dir)
		{
			// Null or empty input yields the separator alone. Only DirectorySeparatorChar counts
			// as an ending, so a trailing '/' still gets a separator appended.
			if (string.IsNullOrEmpty(dir)) 
				return Path.DirectorySeparatorChar.ToString();
			if (dir[dir.Length - 1] == Path.DirectorySeparatorChar)
				return dir;

			return dir + Path.DirectorySeparatorChar.ToString();
		}

		/// <summary>Tries to convert string to integer</summary>
		/// <param name="s">The string to convert.</param>
		/// <param name="defaultValue">Value in case of conversion problems</param>
		/// <returns></returns>
		public static int StrToIntDef(string s, int defaultValue)
		{
			// Uses the current culture and integer style, so null, empty, fractional or
			// out-of-range text returns defaultValue.
			if (int.TryParse(s, out int value))
				return value;
			return defaultValue;
		}

		public static string GetAppDirectory()
		{
			// The entry assembly is null when the process was not started from a managed
			// executable. In that case the path of this library's assembly is used.
			Assembly assembly = Assembly.GetEntryAssembly();
			if (assembly == null)
				assembly = Assembly.GetExecutingAssembly();
			return Path.GetDirectoryName(assembly.Location);
		}

		public static string GetAppPath()
		{
			return BackslashEnding(GetAppDirectory());
		}

		public static string GetAppExe()
		{
			// Under .NET the entry assembly is the .dll; the program's executable is the process itself.
			return Environment.ProcessPath ?? Assembly.GetEntryAssembly().Location;
		}

		/// <summary>Force the GC to try collect memory.</summary>
		public static void TriggerGC()
		{
			// The second Collect reclaims objects whose finalizers ran during
			// WaitForPendingFinalizers.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
		/// <summary>
		/// System.Random is not thread-safe, so all callers share one instance behind the lock.
		/// </summary>
		private static readonly Random _randomGenerator = new Random();
		private static readonly object _randomLock = new object();
		/// <summary>Thread safe version of Random()</summary>
		/// <param name="min">Low limit for random</param>
		/// <param name="max">High limit for random</param>
		/// <returns></returns>
		public static int RandomIntSafe(int min, int max)
		{
			lock (_randomLock) {
				// max is exclusive, so (1, 6) yields 1 to 5. min greater than max throws
				// ArgumentOutOfRangeException.
				return _randomGenerator.Next(min, max);
			}
		}

		public static void ArrayFill<T>(T[] array, int start, int count, T value)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			// With a length of 10, start 8 and count 2 pass, but count 3 throws. A count of 0
			// writes nothing.
			if (start + count > array.Length)
				throw new ArgumentOutOfRangeException("count");

			for (int i = start; i < (start + count); i++)
				array[i] = value;
		}

		/// <summary>Convert from the string to typ T</summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="input"></param>
		/// <returns></returns>
		public static T Convert<T>(this string input)
		{
			// Only NotSupportedException maps to default(T). Other errors from ConvertFromString,
			// such as bad number text, reach the caller.
			try {
				var converter = TypeDescriptor.GetConverter(typeof(T));
				if (converter != null) {
					// Cast ConvertFromString(string text) : object to (T)
					return (T)converter.ConvertFromString(input);
				}
				return default(T);
			} catch (NotSupportedException) {
				return default(T);
			}
		}

		public static void ExecuteCMD(string command)
		{
			// The command goes to cmd /C unchanged, so cmd quoting and metacharacters apply. The
			// method does not wait for the process to exit.
			var p = new Process {
				StartInfo = {
					WindowStyle = ProcessWindowStyle.Hidden,
					FileName = "cmd.exe",
					Arguments = $"/C {command}"
				}
			};
			p.Start();
		}

		public static void SetEnglishExcaptionMessages()
		{
            // Affects only the calling thread's UI culture, which selects the language of
            // framework exception messages.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
		}
		/// <summary>Handles wating for render math.20.</summary>
		/// <param name="dispatcher">The dispatcher.</param>
		/// <param name="continueFunction">The continue function.</param>
		public static void GiveTimeForRender50msAndContinueIn(Dispatcher dispatcher, Action continueFunction)
		{    // https://stackoverflow.com/questions/1103897/what-does-dispatcher-beginincoke-really-do
			// The first 25 ms sleep blocks the caller, and the second runs on the dispatcher
			// thread. Each hop is queued at Render priority, so continueFunction runs after
			// pending render work and about 50 ms of sleeping.
			Thread.Sleep(25);
            dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => {
				Thread.Sleep(25);
				dispatcher.BeginInvoke(DispatcherPriority.Render, continueFunction);
			}));
		}
	
		/// <summary>
		/// True when null can be stored in a variable of the type: reference types and Nullable&lt;T&gt;.
		/// </summary>
		public static bool IsNullAssignableType(Type type) {
			return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		}

		/// <summary>True when both secure strings hold the same characters; two nulls are equal.</summary>
		public static bool EqualString(System.Security.SecureString first, System.Security.SecureString second) {
			if (first == null || second == null)
				return first == second;
			if (first.Length != second.Length)
				return false;
			IntPtr a = IntPtr.Zero, b = IntPtr.Zero;
			try {
				a = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(first);
				b = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(second);
				for (int i = 0; i < first.Length; i++)
					if (System.Runtime.InteropServices.Marshal.ReadInt16(a, i * 2) != System.Runtime.InteropServices.Marshal.ReadInt16(b, i * 2))
						return false;
				return true;
			}
			finally {
				if (a != IntPtr.Zero) System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(a);
				if (b != IntPtr.Zero) System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(b);
			}
		}

		/// <summary>The value (a JSON token read from stored settings, or a plain value) as the given type.</summary>
		public static object ConvertType(object value, Type type) {
			if (value is Newtonsoft.Json.Linq.JToken token)
				return token.Type == Newtonsoft.Json.Linq.JTokenType.Null ? null : token.ToObject(type);
			if (value == null || type.IsInstanceOfType(value))
				return value;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			return target.IsEnum ? Enum.ToObject(target, value) : System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
}
}
