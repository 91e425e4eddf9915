using BridaZa.Database.Connection;
using BridaZa.Database.Functions;
using System;
using System.Data.SqlClient;

namespace BridaZa.ElementySystemu.License.Status {
	/// <summary>
	/// Metody komunikacji z bazą odwoływane z poziomu aplikacji
	/// </summary>
	internal static class LicenseDatabaseCom {
		/// <summary>
		/// pomocnicza zmienna do zapamiętywania czasu serwera, do którego są sprowadzane czasy z lokalnego systemu
		/// </summary>
		public static DateTime LastServerDateTimeUTC;

		public static DateTime UpdateLastServerDateTimeUTC(DatabaseCom dbcom) {
			LastServerDateTimeUTC = dbcom.GetUTCDateTime();
			return LastServerDateTimeUTC;
		}

		/// <summary>
		/// Odtworzenie połączenia &quot;w locie&quot;, Odczyt czasu serwera i zamknięcie połączenia
		/// </summary>
		public static DateTime UpdateLastServerDateTimeUTC(IConnectionStringFactory csFactory) {
			// Opens its own connection and disposes it before returning, while the time read stays
			// cached in LastServerDateTimeUTC.
			using(DatabaseCom dbcom = DatabaseCom.Open(csFactory)) {
				LastServerDateTimeUTC = dbcom.GetUTCDateTime();
			}
			return LastServerDateTimeUTC;
		}


		internal static string? GetLicenseSecData(DatabaseCom dbcom) {
			return dbcom.SelectScalar<string>("SELECT value FROM options WHERE id='CACHE'", null);
		}
		internal static bool SetLicenseSecData(DatabaseCom dbcom, string secData) {
			int i;
			// A CACHE row is inserted only when none exists, otherwise it is updated; the result
			// is true when the insert or update call returns non-zero.
			int recordsCount = dbcom.SelectScalar<int>("SELECT COUNT(*) FROM options WHERE id='CACHE'", null);
			SqlParameter[] insertingValue = {
				new SqlParameter("@val", secData)
			};
			if (recordsCount == 0) {
				i = dbcom.Insert("INSERT INTO options(id, value) VALUES('CACHE', @val)", insertingValue);
			}
			else {
				i = dbcom.Update("UPDATE options SET value = @val where id='CACHE'", insertingValue);
			}
			return i != 0;
		}
	}
}
