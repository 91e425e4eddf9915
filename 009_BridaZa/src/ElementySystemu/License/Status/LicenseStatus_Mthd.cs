/*
 * Merges licenses from a catalog preview into the in-memory module license list and stores them,
 * with a compressed history row, in one database transaction. It also runs license orders on a
 * background task: AddOrderAndSendThread waits for any earlier task and starts _sendOrderTask,
 * which takes the write lock, loads the state, saves the order, sends it unless offline, and saves
 * again. The field _updateTask, read and replaced under updateTask_lock, keeps order runs from
 * overlapping, and the task clears it when it ends. Progress goes to the UI through ProcessNotify,
 * while jobCallback receives stage and end notifications.
 */
using System;
using System.Linq;
using BridaZa.Stuff.Exceptions;
using Newtonsoft.Json;

namespace BridaZa.ElementySystemu.License.Status
{
	partial class LicenseStatus
	{


        /// <summary>
        /// Linear search over the loaded licenses; List.Find returns null when nothing matches.
        /// string.Compare without options is culture-sensitive and case-sensitive, and two nulls
        /// compare equal, so a null argument matches a license whose identifier is null.
        /// </summary>
        internal ModuleLicense FindLicense(string licenseIdentifier)
        {
            return (_statusData.ModulesLicenses.Find(m => string.Compare(m.LicenseIdentifier, licenseIdentifier) == 0));
        }



        #region Upload license (from catalog)

        internal void UploadLicenses(LicenseWriteLocker locker, BridaZa.Database.Functions.DatabaseCom dbcom,
            BridaZa.ElementySystemu.License.Com.PreviewLicensesData previewLicenses, LicenseJobCallback jobCallback)
        {
            // When the preview holds no differences, nothing is changed or written: no history row
            // is added and jobCallback is not called.
            if (previewLicenses.AllTheSame)
            {
                ProcessNotify("Brak nowych licencji.",LicenseStatusCurrentJob.None);
                return;
            }

            // dodanie licencji

            foreach (var pi in previewLicenses.Licenses)
            {
                // New licenses are appended. Existing ones are left alone unless the preview marks
                // them as different.
                if (pi.NotExists)
                {
                    _statusData.ModulesLicenses.Add(pi.ModuleLicense);
                    ProcessNotify("Nowa licencja: " + pi.ModuleLicense.ModuleSymbol + " (" + pi.ModuleLicense.GetValidFromToStr() + ")",LicenseStatusCurrentJob.None);
                }
                else if (pi.ExistsButNotSame)
                {
                    // Replacement is by ID, not by identifier. Every entry with that ID is removed
                    // before the new one is appended, so duplicate IDs collapse to one entry at
                    // the end of the list.
                    _statusData.ModulesLicenses.RemoveAll(m => (m.ID == pi.ModuleLicense.ID));
                    _statusData.ModulesLicenses.Add(pi.ModuleLicense);
                    ProcessNotify("Uaktualniono licencję - " + pi.ModuleLicense.ModuleSymbol + " (" + pi.ModuleLicense.GetValidFromToStr() + ")",LicenseStatusCurrentJob.None);
                }
            }

            // zablokowanie licencji, które nie są w aktualnej wersji
            foreach (var licenseToBlocked in previewLicenses.BlockedLicenses)
            {
                // Blocking goes through the reference to the object already in the list, so the
                // license stays in the list with its flag set rather than being removed.
                licenseToBlocked.ExistingModuleLicenseRef.Blocked = true;
            }


            // zapisanie w bazie

            var jsonData = JsonConvert.SerializeObject(previewLicenses.LicensesDataJson);
            // The history row stores the preview's raw license data, compressed after JSON
            // serialization, not the merged list.
            jsonData = DalbeBex.Common.Extensions.StringExtension.Compress(jsonData);
            try
            {
                // The in-memory list was already changed above; a rollback here undoes only the
                // database writes, then rethrows the exception to the caller.
                dbcom.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);

                OrdersHistory.AddToDB(dbcom, (byte)OrdersHistory.RowType.LoadLicense, jsonData);

                this.SaveToDatabase(locker, dbcom, false);
            }
            catch
            {
                dbcom.RollbackTransaction();
                throw;
            }

            // commit
            dbcom.CommitTransaction();

            ProcessNotify("Zapisano nowy stan licencji.",LicenseStatusCurrentJob.None);

            // Called only after the commit, so listeners see licenses that are already stored.
            jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.LicensesUpdated, null, null);
        }

        #endregion



        internal bool AddOrderAndSendThread(BridaZa.ElementySystemu.License.Order.LicenseOrderData orderData,
                bool offline_OnlySaveToBase,
                LicenseJobCallback jobCallback)
        {
            // Cleared even when this method later returns false without starting a task.
            this.CurrentSavedOrder = null; // będzie uzupełniona w tym miejscu i przez wątek taska

            System.Threading.Tasks.Task previousTask;
            // The task reference is read under the lock, but the wait below happens outside it so
            // the lock is not held while blocking.
            lock (updateTask_lock)
            {
                previousTask = _updateTask;
            }

            if (previousTask != null)
            {
                // If the earlier task has not finished within 40 seconds, nothing is started and
                // the caller gets false.
                if (!previousTask.Wait(TimeSpan.FromSeconds(40))) // max czekania za zakończenie poprzedniego zadania
                    return (false);
            }


            // orderData is changed here even if the check below refuses to start the task.
            orderData.offline = offline_OnlySaveToBase;
            orderData.PrepareDataForSend_ClearUnnecessaryData();

            lock (updateTask_lock)
            {
                // Checked again under the lock because another caller may have started a task
                // after the wait above. A completed task is simply replaced.
                if (_updateTask != null && !_updateTask.IsCompleted)
                    return (false); // update is still in progress

                // tu wolne

                _updateTask = System.Threading.Tasks.Task.Factory.StartNew(_sendOrderTask,
                    Tuple.Create(orderData, jobCallback));
            }

            return (true);
        }



        /// <summary>
        /// Records the job unless it is None, then raises a progress notice with no text.
        /// </summary>
        void ProcessNotify(LicenseStatusCurrentJob currentJob)
        {
            if (currentJob != LicenseStatusCurrentJob.None)
                _currintJob = currentJob;

            ModelChanged_NotifyByDispatcher(NOTIFY_PROCESSNOTICE, new ProcessNoticeEventArgs(null, currentJob));
        }

        void ProcessNotify(string notice, LicenseStatusCurrentJob currentJob = LicenseStatusCurrentJob.None)
        {
            if (currentJob != LicenseStatusCurrentJob.None)
                _currintJob = currentJob;

            ModelChanged_NotifyByDispatcher(NOTIFY_PROCESSNOTICE, new ProcessNoticeEventArgs(notice, currentJob));
        }

        /// <summary>
        /// Task body. It receives orderData and jobCallback as one tuple because StartNew passes a
        /// single state object. success stays false on every early return, so the finally block
        /// reports failure in those cases.
        /// </summary>
        void _sendOrderTask(object orderData_jobCollback)
        {
            var success = false;
            var tuple = (Tuple<BridaZa.ElementySystemu.License.Order.LicenseOrderData, LicenseJobCallback>)orderData_jobCollback;
            var orderData = tuple.Item1;
            var jobCallback = tuple.Item2;

            try
            {
                jobCallback?.NotifyJobNotify(this, BridaZa.ElementySystemu.License.Status.LicenseStatusJobNotify.Started, null, null);

                ProcessNotify("Rozpoczęcie wysyłania zamówienia.",LicenseStatusCurrentJob.Active);

                // The using block disposes the locker on every exit path, including the early
                // returns.
                var locker = new LicenseWriteLocker(_session);

                using (locker)
                {
                    using (var dbcom = BridaZa.Database.Functions.DatabaseCom.Open(this.KKConfig.ConnectionStringFactory))
                    {
                        // If lock and load fail, the task ends quietly and the outcome is reported
                        // as a failure.
                        if (!this.LockAndLoad(locker, dbcom, jobCallback))
                            return;

                        if (NeedInitializeDBIdentity())
                            throw new BridaZa.Stuff.Exceptions.KException(BridaZa.Stuff.Exceptions.ErrorCodes.LICENSE_IDENTIFIER_NOTGENERATED);

                        ProcessNotify(LicenseStatusCurrentJob.Saving);
                        this.AddOrderToDatabase(locker, dbcom, orderData);
                        jobCallback?.NotifyJobNotify(this, BridaZa.ElementySystemu.License.Status.LicenseStatusJobNotify.Saved, null, null);


                        // Offline mode only saves the order. It succeeds when the saved order is
                        // in the Created state and never reaches the final save below.
                        if (orderData.offline)
                        {
                            if (this.CurrentSavedOrder.State == OrderServerState.Created)
                            {
                                success = true;
                            }
                            return;
                        }
                        else
                        {
                            // An aborted order is not sent and counts as a failure.
                            if (this.CurrentSavedOrder.IsAborted())
                                return;

                            ProcessNotify("Wysyłanie zamówienia do " + KKConfig.WebPageBridaZa + " ...",LicenseStatusCurrentJob.Sending);

                            // A null result means the send succeeded. On an error, the flow still
                            // goes on to the lock check and the final save.
                            var error = BridaZa.ElementySystemu.License.Com.LicCom.SendOrder(this, dbcom, this.CurrentSavedOrder);

                            if (error == null)
                            {
                                ProcessNotify("Zamówienie zostało wysłane.",LicenseStatusCurrentJob.None);
                                jobCallback?.NotifyJobNotify(this, BridaZa.ElementySystemu.License.Status.LicenseStatusJobNotify.Sended, null, null);
                            }
                            else
                            {
                                ProcessNotify("! Błąd podczas wysyłania zamówienia. " + Environment.NewLine + error,LicenseStatusCurrentJob.None);
                                ProcessNotify("Zamówienie będzie dostępne w historii zamówień.",LicenseStatusCurrentJob.None);
                                jobCallback?.NotifyJobNotify(this, LicenseStatusJobNotify.ImportantMessage, "Wystąpił błąd podczas wysyłania " + (this.CurrentSavedOrder.OrderData.isIdentifiersOrder ? "identyfikatorów licencji" : "zamówienia") + ".\n\n" + error, null);
                            }

                            // If another user broke the lock during the send, the task returns
                            // without the final save, even after a successful send.
                            if (!locker.IsStillLock())
                            {
                                ProcessNotify("Nastąpiło przełamanie blokady przez: " + locker.BlockingUser,LicenseStatusCurrentJob.None);
                                ProcessNotify("! Wyloguj się z programu, a następnie zaloguj się ponownie.",LicenseStatusCurrentJob.None);
                                return;
                            }

                            if (error == null)
                                success = true;
                        }

                        // The final save runs after any send that kept the lock, whether the send
                        // succeeded or failed.
                        ProcessNotify(LicenseStatusCurrentJob.Saving);
                        this.SaveOrdersAndLicense(locker, dbcom);
                        jobCallback?.NotifyJobNotify(this, BridaZa.ElementySystemu.License.Status.LicenseStatusJobNotify.SavedAfterSend, null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown to the user but not rethrown, so the task itself
                // finishes without a fault.
                DalbeBex.Diagnostic.LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);

                ProcessNotify("! Wystąpił błąd: " + Environment.NewLine + ex.MessageAndInner(),LicenseStatusCurrentJob.None);
            }
            finally
            {
                // The closing message depends on offline and isIdentifiersOrder. For example, an
                // online identifiers order whose send returned an error gets the identifiers
                // failure message and ends as Interrupted.
                if (orderData.offline)
                {
                    if (success)
                        ProcessNotify("Przygotowanie pliku weryfikacyjnego zakończone.",LicenseStatusCurrentJob.None);
                    else
                        ProcessNotify("! Przygotowanie pliku weryfikacyjnego zakończone niepowodzeniem.",LicenseStatusCurrentJob.None);
                }
                else
                {
                    if (orderData.isIdentifiersOrder)
                    {
                        if (success)
                            ProcessNotify("Wysyłanie identyfikatorów licencji zakończone.",LicenseStatusCurrentJob.None);
                        else
                            ProcessNotify("! Wysyłanie identyfikatorów licencji zakończone niepowodzeniem.",LicenseStatusCurrentJob.None);
                    }
                    else
                    {
                        if (success)
                            ProcessNotify("Wysyłanie zamówienia zakończone.",LicenseStatusCurrentJob.None);
                        else
                            ProcessNotify("! Wysyłanie zamówienia zakończone niepowodzeniem.",LicenseStatusCurrentJob.None);
                    }
                }

                ProcessNotify(LicenseStatusCurrentJob.Idle);
                ProcessNotify("====================",LicenseStatusCurrentJob.None);
                // Clearing the field lets the next AddOrderAndSendThread call start without
                // waiting. This happens before TaskEnd is sent to listeners.
                _updateTask = null;
                // TaskEnd is always sent. It carries Finished only when success was set, and
                // Interrupted otherwise.
                jobCallback?.NotifyJobNotify(new LicenseJobCallback.JobResultEventArg(this, LicenseStatusJobNotify.TaskEnd,
                    null, null, success ? LicenseStatusJobResult.Finished : LicenseStatusJobResult.Interrupted));
            }
        }


    }
}
