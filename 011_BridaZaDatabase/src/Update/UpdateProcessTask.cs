/*
 * Runs a database update once on a background task and reports the outcome through the facade's
 * progress-bar view model. Run starts TaskAction with Task.Run. TaskAction wraps
 * InternalTaskAction, so an exception or a return without reaching Complete ends in the Error
 * state. InternalTaskAction calls the optional RunBeforeUpdate hook, opens a LazyConnection from
 * the normal connection string and asks UpdateChecker whether an update may run. Only then does it
 * switch the database to single-user mode around UpdateFacadeBody.ExecuteWithTransaction.
 */
using DalbeBex.Controls.ProgressBar;
using BridaZa.Database.Connection;
using BridaZa.Database.Update.ViewModel;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BridaZa.Database.Update
{
    public class UpdateProcessTask
    {
        public Task TaskObject { get; private set; }
        public Action RunBeforeUpdate { get; }
        public IConnectionStringFactory ConnectionStringFactory { get; }
        public UpdateFacadeBigUglyFunction UpdateFacadeBody { get; }

        public DatabaseUpdateFacadeProgressBar ProgressBarVM => UpdateFacadeBody.ProgressBarVM;

        public UpdateProcessTask(IConnectionStringFactory connStrFactory, Action runBeforeUpdate, UpdateFacadeBigUglyFunction updateFacadeBody)
        {
            ConnectionStringFactory = connStrFactory;
            RunBeforeUpdate = runBeforeUpdate;
            UpdateFacadeBody = updateFacadeBody ?? throw new ArgumentNullException(nameof(updateFacadeBody));
        }

        public void Run()
        {
            // A set TaskObject marks the task as started, so each instance runs at most once.
            if (TaskObject != null)
            {
                throw new Exception("Nie można drugi raz uruchomić.");
            }
            TaskObject = Task.Run(TaskAction);
        }

        private void TaskAction()
        {
            try
            {
                InternalTaskAction();
                // Only the success path and the equal-version case set Complete. Any other early
                // return lands here, and this generic text replaces the checker's own error
                // message.
                if (ProgressBarVM.State != DatabaseUpdateFacadeProgressBarStateTypeEnum.Complete)
                {
                    ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Error;
                    ProgressBarVM.StateText = "Procedura aktualizacji bazy danych nieoczekiwanie zakończyła się, najprawdopodobniej błędem.";
                }
            }
            catch (Exception ex)
            {
                // With no language dictionary the raw exception message is shown.
                ProgressBarVM.StateText = ProgressBarVM.Language?.GetText("txtDBUpdateFailedCont", ex.Message) ?? ex.Message;
                ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Error;
                ProgressBarVM.Log?.Report(TraceEventType.Error, ex);
            }
        }

        private void InternalTaskAction()
        {
            ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Updating;
            ProgressBarVM.StateText = "Czekaj...";
            RunBeforeUpdate?.Invoke();
            using var lconn = new LazyConnection(ConnectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
            if (!CheckCanUpdateBefore(lconn))
            {
                return;
            }

            try
            {
                ProgressBarVM.StateText = "Włączenie trybu Single User";
                Functions.DatabaseRawFunctions.SetUserAccessMode(lconn.Connection, Functions.DatabaseRawFunctions.UserAccessMode.SINGLE_USER);

                UpdateFacadeBody.ExecuteWithTransaction(lconn);
            }
            finally
            {
                // Runs even when the update throws, so the database goes back to multi-user access
                // before the exception reaches TaskAction.
                Functions.DatabaseRawFunctions.SetUserAccessMode(lconn.Connection, Functions.DatabaseRawFunctions.UserAccessMode.MULTI_USER);
            }

            ProgressBarVM.StateText = ProgressBarVM.Language?.GetText("txtDBUpdateSuccessCont", 100.ToString()) ?? "Aktualizacja bazy danych zakończona.";
            ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Complete;
        }

        /// <summary>
        /// Returns true when UpdateChecker allows an update. Otherwise a database version equal to
        /// the application version counts as a finished update, and any other answer as an error.
        /// Both cases return false, so no update runs.
        /// </summary>
        private bool CheckCanUpdateBefore(LazyConnection lconn)
        {
            var uc = new UpdateChecker(new Functions.DatabaseFunctions(lconn));
            if (uc.CanUpdate())
            {
                return true;
            }

            if (uc.CanUpdateQuestion() == CanUpdateAnswers.NO_DBVER_EQUAL_APPVER)
            {
                ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Complete;
                ProgressBarVM.StateText = ProgressBarVM.Language?.GetText("txtDBUpdateSuccessCont", 100.ToString()) ?? "Aktualizacja bazy danych zakończona.";
            }
            else
            {
                ProgressBarVM.State = DatabaseUpdateFacadeProgressBarStateTypeEnum.Error;
                ProgressBarVM.StateText = "Wystąpił nieznany błąd. Uruchom ponownie aplikację.";
            }
            return false;
        }
    }
}
