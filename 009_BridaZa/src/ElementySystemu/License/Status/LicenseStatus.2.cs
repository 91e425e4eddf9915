/*
 * Runs the license update workflow for LicenseStatus on a background task that UpdateStatusThread
 * starts. The task reads the stored status in a read-only transaction and decides whether anything
 * must be done. It then takes the database write lock, may clear or shorten licenses, contacts the
 * license web service and applies its response. Only one update task is tracked at a time, in
 * _updateTask, which updateTask_lock guards. Progress goes out through ProcessNotify and the
 * optional job callback, which gets a TaskEnd result in the finally block. Writes of orders and
 * status share serializable transactions that roll back and rethrow on failure.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;
using DalbeBex.Diagnostic;
using BridaZa.Database.Functions;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.Session;
using BridaZa.Properties;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Exceptions;
using BridaZa.Stuff.Services;

namespace BridaZa.ElementySystemu.License.Status
{
    internal partial class LicenseStatus : INotifyModelChanged, ILicenseStatus, ILicenseStatusInternal
    {
        /// <summary>
        /// Sets CurrentSavedOrder to the history entry with the same GUID if one exists, otherwise
        /// adds a new order. It saves the license status in the same serializable transaction, so
        /// the order and the status commit or roll back together. On any exception it reports the
        /// failure, rolls back and rethrows to the caller.
        /// </summary>
        private void AddOrderToDatabase(LicenseWriteLocker locker, DatabaseCom dbcom, LicenseOrderData orderData)
        {
            try
            {
                dbcom.BeginTransaction(IsolationLevel.Serializable);
                // Reloading inside the serializable transaction lets the GUID lookup see orders
                // committed by other workstations, so a repeated submission reuses the existing
                // order instead of adding a second one.
                _ordersHistory.LoadOrders(dbcom);

                var order = _ordersHistory.FindOrderByGUID(orderData.orderGUID);
                if (order != null)
                {
                    CurrentSavedOrder = order;
                }
                else
                {
                    CurrentSavedOrder = _ordersHistory.AddOrder(dbcom, orderData);
                }
                SaveToDatabase(locker, dbcom);

                dbcom.CommitTransaction();
                // The message is chosen only after the commit, so it appears only when both writes
                // succeeded.
                if (order != null)
                    ProcessNotify("Zamówienie odczytane z historii zamówień.");
                else
                    ProcessNotify("Zamówienie zostało dodane do historii zamówień.");
            }
            catch
            {
                ProcessNotify("! Wystąpił błąd podczas zapisywania zamówienia do bazy.");
                dbcom.RollbackTransaction();
                throw;
            }
        }


        /// <summary>
        /// Tries to take the write lock. If another user holds it, the method waits once and
        /// retries only if WaitForFree reports the lock released. It reloads the status whether or
        /// not the lock was taken and returns whether it is held, so a false result still leaves
        /// fresh but unwritable data. A lost connection returns false before any reload.
        /// </summary>
        private bool LockAndLoad(LicenseWriteLocker locker, DatabaseCom dbcom, LicenseJobCallback? jobCallback)
        {
            ProcessNotify("Próba założenia blokady na bazę danych...", LicenseStatusCurrentJob.Locking);
            bool isLocked = locker.Lock();
            if (!isLocked)
            {
                ProcessNotify("Nie powiodło się. Obecnie blokuje pracownik: " + locker.BlockingUser + Environment.NewLine + "Oczekiwanie na zwolnienie blokady...");
                if (locker.WaitForFree(0))
                {
                    ProcessNotify("Blokada zwolniona.");
                    isLocked = locker.Lock();
                }
                if (isLocked is false)
                {
                    if (dbcom.IsConnected is false)
                    {
                        ProcessNotify("Utracono połączenie z serwerem bazy danych!");
                        // Returns before LoadFromDatabase because the connection is gone and a
                        // reload could not succeed.
                        return false;
                    }
                    else
                    {
                        bool stillBlocked = !string.IsNullOrEmpty(locker.BlockingUser);
                        ProcessNotify("Nie udało się." + (stillBlocked ? " Nadal zablokowane przez: " + locker.BlockingUser : null) + Environment.NewLine + "Spróbuj się wylogować i zalogować ponownie.");
                    }
                }
            }
            if (isLocked)
            {
                ProcessNotify("Blokada założona.");
                jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.Locked);
            }

            // Reloading after the lock attempt makes the in-memory status match what the lock now
            // protects, or shows the latest state written by the blocking user.
            LoadFromDatabase(dbcom);
            return isLocked;
        }


        /// <summary>
        /// A finished task reference is cleared here under the lock, so later callers see null
        /// instead of a stale completed task.
        /// </summary>
        internal bool IsUpdateStatusTaskdRunning()
        {
            lock (updateTask_lock)
            {
                if (_updateTask != null)
                {
                    if (_updateTask.IsCompleted)
                        _updateTask = null;
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when no task exists or the task ends within timeout_ms, and false on
        /// timeout. The task is copied under the lock and awaited outside it, so the wait does not
        /// block UpdateStatusThread from taking updateTask_lock.
        /// </summary>
        internal bool WaitForUpdateStatusTaskEnd(long timeout_ms)
        {
            Task? ut;
            lock (updateTask_lock)
            {
                ut = _updateTask;
                if (ut == null) return true;
            }
            return ut?.Wait(TimeSpan.FromMilliseconds(timeout_ms)) ?? true;
        }

        /// <summary>
        /// The session is replaced even when an update is already running and the call only
        /// notifies and returns. The three settings travel as one Tuple because StartNew passes a
        /// single state object. For example, (null, cb, true) becomes Tuple(cb, true, false).
        /// </summary>
        internal void UpdateStatusThread(KlasaPomocnicze.Session? session = null, LicenseJobCallback? jobCallback = null, bool forceUpdate = false, bool removeLicensesBefore = false)
        {

            if (session != null)
                _session = session;

            lock (updateTask_lock)
            {
                if (_updateTask != null)
                {
                    if (!_updateTask.IsCompleted)
                    {
                        ProcessNotify("Aktualizacja licencji w toku. Czekaj...");
                        return;
                    }
                }
                _updateTask = Task.Factory.StartNew(_checkUpdateTask, new Tuple<LicenseJobCallback?, bool, bool>(jobCallback, forceUpdate, removeLicensesBefore));
            }
        }

        /// <summary>
        /// Unpacks the Tuple built by UpdateStatusThread and runs the steps in order: load, lock if
        /// needed, database identity, optional removal, periodic save, web service. success starts
        /// as true, so early returns for an up-to-date status count as Finished. The finally block
        /// always reports the outcome, sets Idle, raises the licenses-changed notification and
        /// clears _updateTask.
        /// </summary>
        private void _checkUpdateTask(object? jobCollback_force_remove)
        {
            var p = (Tuple<LicenseJobCallback?, bool, bool>)jobCollback_force_remove!;
            var jobCallback = p.Item1;
            bool forceCallWebservice = p.Item2;
            bool removeLicensesBeforeUpdateUsualy = p.Item3;
            bool success = true;
            jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.Started);

            ProcessNotify("Rozpoczęcie aktualizacji licencji.", LicenseStatusCurrentJob.Active);
            try
            {
                var locker = new LicenseWriteLocker(_session);
                // Both using declarations dispose at the end of the method in reverse order, so
                // dbcom closes first and then the locker is disposed.
                using var x = locker;
                using var dbcom = DatabaseCom.Open(KKConfig.ConnectionStringFactory);

                // A removal request also forces locking, so licenses can be cleared even when the
                // status is otherwise current.
                if (!LoadAndLockIfNeeded(locker, dbcom, forceCallWebservice || removeLicensesBeforeUpdateUsualy, jobCallback))
                {
                    success = true; // Licencja aktualna -- OK, nie ma co robić
                    return;
                }

                if (NeedInitializeDBIdentity())
                {
                    if (GenerateNewDBIdentifier(locker, dbcom))
                    {
                        // Nie był to odpowiedni identyfikator - należy zacząć od początku
                        success = false;
                        return;
                    }
                }

                if (removeLicensesBeforeUpdateUsualy)
                {
                    if (RemoveLicenses(locker, dbcom))
                    {       // Licencje zostały wyczyszczone, 
                        return; // nie ma co sprawdzać ich poprawności u dostawcy
                    }
                }

                if (locker.IsLocked)
                {
                    // This uses the same two-hour rule as NeedReaction. For example, last save at
                    // 10:00 UTC and server time 12:01 gives 12:00 < 12:01, so the status is
                    // written again.
                    var serverDateTime = LicenseDatabaseCom.LastServerDateTimeUTC;
                    if (_statusData.LastSaveDateTimeUtc.AddHours(2) < serverDateTime)
                    {
                        SaveToDatabase(locker, dbcom);
                    }
                }

                success = CommunicateWebservice(locker, dbcom, forceCallWebservice, jobCallback);  // Blokada zwalniana w Dispose
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                ProcessNotify("! Wystąpił błąd: " + Environment.NewLine + ex.MessageAndInner());
                success = false;
            }
            finally
            {
                if (success)
                {
                    ProcessNotify("Aktualizacja zakończona.");
                }
                else
                {
                    ProcessNotify("! Aktualizacja zakończona niepowodzeniem.");
                }
                ProcessNotify(LicenseStatusCurrentJob.Idle);
                ModelChanged_NotifyByDispatcher(NOTIFY_LICENSESCHANGED);
                ProcessNotify("====================");
                // _updateTask is cleared before the callback fires, so a callback that starts a
                // new update is not turned away as "in progress".
                _updateTask = null;
                jobCallback?.NotifyJobNotify(new LicenseJobCallback.JobResultEventArg(
                    this, LicenseStatusJobNotify.TaskEnd, null, null,
                    success ? LicenseStatusJobResult.Finished : LicenseStatusJobResult.Interrupted
                    ));
            }
        }

        /// <summary>
        /// _clearLicOpt 0 or 1 empties ModulesLicenses. Option 2 caps each active module's ValidTo
        /// at seven days before the last server time. Any other value changes no licenses. In every
        /// case the method recomputes the state, saves with the extra flag set and resets the
        /// option to 0. It returns false only when the option read was 0, which lets the caller go
        /// on to the web service.
        /// </summary>
        private bool RemoveLicenses(LicenseWriteLocker locker, DatabaseCom dbcom)
        {
            // The option is copied before it is reset, so the return value reflects the option
            // that was actually applied.
            var clearLicOpt = _clearLicOpt;
            {
                ProcessNotify("Czyszczenie licencji...");
                switch (clearLicOpt)
                {
                    case 0:
                    case 1:
                        _statusData.ModulesLicenses.Clear();
                        ProcessNotify("### Wszystkie licencje zostały usunięte. ###");
                        ProcessNotify("Przyciśnij ODŚWIEŻ");
                        break;
                    case 2:
                        // If the last server time is day D, a license valid until D+30 becomes
                        // D−7, while one already ending at D−10 is left unchanged.
                        var termin = LicenseDatabaseCom.LastServerDateTimeUTC.AddDays(-7);
                        foreach (var mi in _statusData.ActiveModules)
                        {
                            if (mi.Value.ValidTo > termin)
                            {
                                mi.Value.ValidTo = termin;
                            }
                        }
                        ProcessNotify($"### Obcięto ważność licencji do {termin}. ###");
                        break;
                }
                UpdateLicenseState(dbcom);
                SaveToDatabase(locker, dbcom, true);
                _clearLicOpt = 0;
                return clearLicOpt != 0;
            }
        }

        /// <summary>
        /// Reads the status in a transaction that is always rolled back, since nothing is written.
        /// It returns false without locking when NeedReaction finds nothing to do and no call is
        /// forced. When the lock is busy and later freed, it does not retry and returns false, on
        /// the assumption that the other user did the update. It returns true only when the lock
        /// was taken.
        /// </summary>
        private bool LoadAndLockIfNeeded(LicenseWriteLocker locker, DatabaseCom dbcom, bool forceCallWebservice, LicenseJobCallback? jobCallback)
        {
            dbcom.BeginTransaction(IsolationLevel.RepeatableRead); // read only
            try
            {
                LoadFromDatabase(dbcom);
            }
            finally
            {
                // The finally block ends the read transaction even when LoadFromDatabase throws.
                dbcom.RollbackTransaction();
            }

            if (_statusData.ActiveModules.Count == 0)
            {
                ProcessNotify("Brak aktywnych licencji.");
            }

            if (!NeedReaction())
            {
                ProcessNotify("Stan licencji jest aktualny.");
                if (!forceCallWebservice)
                {
                    return false;
                }
            }
            else
            {
                ProcessNotify("Stan licencji jest nieaktualny.");
            }

            ProcessNotify("Próba założenia blokady na bazę danych...", LicenseStatusCurrentJob.Locking);
            bool success = locker.Lock();
            if (success )
            {
                ProcessNotify("Blokada założona.");
                jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.Locked);
            }
            else
            {
                ProcessNotify("Nie powiodło się. Obecnie blokuje pracownik: " + locker.BlockingUser + Environment.NewLine + "Oczekiwanie na zwolnienie blokady...");
                if (locker.WaitForFree(0))
                {
                    ProcessNotify("Blokada zwolniona. Licencje najprawdopodobniej zostały zaktualizowane.");
                }
                else
                {
                    if (dbcom.IsConnected is false)
                    {
                        ProcessNotify("Utracono połączenie z serwerem bazy danych!");
                        // This returns without reloading because the connection is lost.
                        return false;
                    }
                    else
                    {
                        bool stillBlocked = !string.IsNullOrEmpty(locker.BlockingUser);
                        ProcessNotify("Nie udało się." + (stillBlocked ? " Nadal zablokowane przez: " + locker.BlockingUser : null) + Environment.NewLine + "Spróbuj się wylogować i zalogować ponownie.");
                    }
                }
            }
            LoadFromDatabase(dbcom);
            return success;
        }

        /// <summary>
        /// Contacts the server only when NeedServerSynch or forceCallWebservice is set, and
        /// otherwise returns true. A non-null message from CheckLicense means failure. A null
        /// message means przechwytywacz holds the downloaded data.
        /// </summary>
        private bool CommunicateWebservice(LicenseWriteLocker locker, DatabaseCom dbcom, bool forceCallWebservice, LicenseJobCallback? jobCallback)
        {
            bool success = true;
            if (_statusData.NeedServerSynch | forceCallWebservice)  // Nadesłano przymuszenie kontaktu z serwerem
            {
                _ordersHistory.LoadOrders(dbcom);

                ProcessNotify("Pobieranie licencji z " + KKConfig.WebPageBridaZa + " ...", LicenseStatusCurrentJob.Sending);

                string? komunikat = LicCom.CheckLicense(this, out LicComLicensesDataJson? przechwytywacz);
                // The web call can take time, so the lock is checked again before anything is
                // written. If another user broke the lock, the method stops with false.
                if (!locker.IsStillLock())
                {
                    ProcessNotify("Nastąpiło przełamanie blokady przez: " + locker.BlockingUser);
                    return false;
                }
                if (komunikat == null)
                {
                    success = ProcessLicensesData(false, locker, dbcom, przechwytywacz!, jobCallback);
                }
                else
                {
                    ProcessNotify(komunikat);
                    jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.ImportantMessage, "Wystąpił błąd podczas komunikacji z serwerem.\n\n" + komunikat);
                    return false;
                }
            }
            return success;
        }

        /// <summary>
        /// Parses the JSON into PreviewLicensesData and, only when parsing succeeds, records the
        /// server time and uploads the licenses. Data restored from a file must carry a serverTime
        /// strictly later than LastWebDateTimeUtc. A file time equal to the last web time throws
        /// RestoredNewstFileDate. Order states from the response are applied even when license
        /// parsing failed, and the license state is recomputed either way.
        /// </summary>
        internal bool ProcessLicensesData(bool fromFile, LicenseWriteLocker locker, DatabaseCom dbcom, LicComLicensesDataJson licDataJson, LicenseJobCallback? jobCallback)
        {
            bool success = true;
            ProcessNotify(LicenseStatusCurrentJob.Processing);
            var odpowiedzLrd = new PreviewLicensesData(this);
            string? komunikat = odpowiedzLrd.LoadFromJSON(licDataJson, false);
            if (komunikat == null)
            {
                if (fromFile)
                {
                    var restoreTime = licDataJson.serverTime;
                    if (restoreTime <= _statusData.LastWebDateTimeUtc)
                    {
                        throw new KException(ErrorCodes.RestoredNewstFileDate);
                    }
                }

                _statusData.SetTimeFromWebservice(licDataJson.serverTime);
                UploadLicenses(locker, dbcom, odpowiedzLrd, jobCallback);
            }
            else
            {
                ProcessNotify("! Wystąpił błąd podczas wczytywania licencji." + Environment.NewLine + komunikat);
                success = false;
            }

            if (licDataJson.orders != null)
            {
                if (OrdersHistoryM.UpdateStatesFromServer(licDataJson.orders))
                {
                    SaveOrdersAndLicense(locker, dbcom);
                    ProcessNotify("Zaktualizowano stany zamówień.");
                }
            }

            UpdateLicenseState(dbcom);
            return success;
        }

        /// <summary>
        /// Writes pending order changes and the license status in one serializable transaction. On
        /// any error during the writes it rolls back and rethrows to the caller.
        /// </summary>
        private void SaveOrdersAndLicense(LicenseWriteLocker locker, DatabaseCom dbcom)
        {
            try
            {
                dbcom.BeginTransaction(IsolationLevel.Serializable);
                _ordersHistory.SaveChanges(dbcom);
                SaveToDatabase(locker, dbcom);
            }
            catch
            {
                {
                    dbcom.RollbackTransaction();
                    throw;
                }
            }
            dbcom.CommitTransaction();
        }

        /// <summary>
        /// Returns true when the database identifier fails its check, when a server sync is
        /// flagged, or when the last save is more than two hours older than the last known server
        /// time. For example, a save at 08:00 with server time 09:59 needs no reaction.
        /// </summary>
        private bool NeedReaction()
        {
            if (NeedInitializeDBIdentity())
            {
                return true;
            }

            if (_statusData.NeedServerSynch)
            {
                return true;
            }

            var serverDateTime = LicenseDatabaseCom.LastServerDateTimeUTC;
            if (_statusData.LastSaveDateTimeUtc.AddHours(2) < serverDateTime)
            {
                return true;
            }
            return false;
        }


        private bool NeedInitializeDBIdentity()
        {
            return !DatabaseIdentifier.Check(_statusData.DBIdentifier);
        }

        #region ModelChanged

        /// <summary>
        /// Does nothing when there are no subscribers or no running WPF Application. Otherwise it
        /// queues the event with BeginInvoke, so the background task does not wait and handlers run
        /// on the UI thread.
        /// </summary>
        private void ModelChanged_NotifyByDispatcher(string propertyName, object? data = null)
        {
            if (ModelChanged != null)
            {
                if (Application.Current != null)
                {
                    Application.Current!.Dispatcher.BeginInvoke(ModelChanged_InvokeByApplicationDispatcher, DispatcherPriority.Normal, propertyName, data);
                }
            }
        }

        /// <summary>
        /// Exceptions from handlers are logged and shown in a message box instead of propagating
        /// into the dispatcher loop.
        /// </summary>
        private void ModelChanged_InvokeByApplicationDispatcher(string propertyName, object? data)
        {
            try
            {
                ModelChanged?.Invoke(this, new ModelChangedEventArgs(propertyName, data));
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                MessageBox.Show("LicenseStatus.ModelChanged_InvokeByApplicationDispatcher: " + ex.Message, "Internal error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        /// <summary>
        /// Builds a lookup string from fixed values and passes it, with a second fixed number, to
        /// the kran delegate. It then casts the delegate's result to string and returns it from
        /// character index 3 onward through SubstringWE.
        /// </summary>
        private string BuildKeyValue(dynamic kran)
        {
            dynamic number = 666;
            dynamic source = "3402";
            if (number is double)
            {
                source = this;
            }
            string digits = "534";
            number = int.Parse(source) / 41 * 10 + 9;
            digits += "2";
            return UniversalFunctions.SubstringWE((string)kran("z" + ((int.Parse(digits) + 1) * number + 2).ToString() + "KLc", 33350), 3, int.MaxValue);
        }
    }
}
