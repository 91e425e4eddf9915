/*
 * Keeps the license status record in the database. GenerateNewDBIdentifier runs in a serializable
 * transaction: it restores an identifier found in the orders history, or else generates one and
 * records it there, then saves the status through SaveToDatabase before committing. SaveToDatabase
 * needs loaded data and a held write lock. It refreshes the server-synch flag and timestamps, then
 * serializes, compresses, encrypts and Base64-encodes the status before writing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using DalbeBex.Common;
using DalbeBex.Common.Extensions;
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.Database.Functions;
using BridaZa.Stuff;
using BridaZa.Stuff.Exceptions;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;

namespace BridaZa.ElementySystemu.License.Status
{
	internal partial class LicenseStatus : INotifyModelChanged, ILicenseStatus, ILicenseStatusInternal
	{
		private bool GenerateNewDBIdentifier(LicenseWriteLocker locker, DatabaseCom dbcom)
		{
			try
			{
				dbcom.BeginTransaction(IsolationLevel.Serializable);
				string? dbIdentifier = _ordersHistory.FindDBIdentifier(dbcom, out DateTime? whenSet);
				if (dbIdentifier != null)
				{
					_statusData.DBIdentifier = dbIdentifier;
					_statusData.SetLastDateTime(whenSet.Value);
					SaveToDatabase(locker, dbcom, true);
					dbcom.CommitTransaction();
					ProcessNotify("Przywrócono identyfikator bazy danych.", LicenseStatusCurrentJob.None);
					// Returns false when an identifier was restored; reaching the end returns
					// true, meaning a new one was generated.
					return false;
				}

				try
				{
					_statusData.DBIdentifier = DatabaseIdentifier.Generate();
					_statusData.SetLastDateTime(dbcom.GetUTCDateTime());
					var set = new Dictionary<string, object>()
					{
						{ "DBIdentifier", _statusData.DBIdentifier },
						{ "when", _statusData.LastForwardDateTimeUtc }
					};
					OrdersHistory.AddToDB(dbcom, 2, JsonConvert.SerializeObject(set));
					SaveToDatabase(locker, dbcom, true);
					dbcom.CommitTransaction();
					ProcessNotify("Zapisano nowy identyfikator bazy danych.", LicenseStatusCurrentJob.None);
				}
				catch
				{
					// Clears the in-memory identifier so a failed generation does not keep an
					// uncommitted value.
					_statusData.DBIdentifier = null;
					throw;
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one rethrown from the inner block, is rolled back and
				// wrapped as LS_E_014.
				dbcom.RollbackTransaction();
				throw new KException(ErrorCodes.LS_E_014, ex);
			}
			return true;
		}

		private void SaveToDatabase(LicenseWriteLocker locker, DatabaseCom dbcom, bool forceNeedServerSynch = false)
		{
			Func<string, uint, string> LSCH = (a, b) =>
			{
				return FAK.LSCH(a, b);
			};

			Func<byte[], Func<string, uint, string>, byte[]> p2 = (r, t) =>
			{
				return r.Encrypt((string)this.p2(t));
			};

			// Returns without saving before data is loaded; the lock check comes after, so it
			// cannot throw then.
			if (!_dataLoaded)
				return;
			if (!locker.IsLocked)
				throw new KException(ErrorCodes.LS_E_011);

			try
			{
				// A forced flag wins; otherwise the history's flag is copied only when the history
				// is loaded, else the old value stays.
				if (forceNeedServerSynch)
					_statusData.NeedServerSynch = true;
				else if (_ordersHistory.IsLoaded)
					_statusData.NeedServerSynch = _ordersHistory.NeedServerSych;

				DateTime utcTime = LicenseDatabaseCom.UpdateLastServerDateTimeUTC(dbcom);
				_statusData.UpdateLastForwardDateTime(utcTime);
				_statusData.SetLastSaveDateTimeUtc(utcTime);

				var json = JsonConvert.SerializeObject(_statusData);
				var jsonbytes = Encoding.UTF8.GetBytes(json).CompressDeflate();
				var s = Convert.ToBase64String(p2(jsonbytes, LSCH)); 
				// Splices 'a' plus a random offset in at position 10, between the two SubstringWE
				// parts.
				s = UniversalFunctions.SubstringWE(s, 0, 10) + (char)('a' + UniversalFunctions.RandomIntSafe(0, 26)) + 
				    UniversalFunctions.SubstringWE(s, 10, int.MaxValue);
				LicenseDatabaseCom.SetLicenseSecData(dbcom, s);
			}
			catch (Exception ex)
			{
				throw new KException(ErrorCodes.LS_E_012, ex);
			}
		}
	}
}
