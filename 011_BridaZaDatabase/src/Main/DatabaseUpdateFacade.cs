using DalbeBex.Controls.ProgressBar;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Database.Update;
using BridaZa.Database.Update.ExtensiveUpdateFunctions.Primitive;
using BridaZa.Database.Update.ViewModel;
using System.Windows;

namespace BridaZa.Database.Main
{
    /// <summary>
    /// Brings the database to the version the program needs: runs UpdateFacadeBigUglyFunction
    /// through UpdateProcessTask on a background task and waits for it, showing its progress in a
    /// window unless withoutUI is set.
    /// </summary>
    public class DatabaseUpdateFacade
    {
        public IDatabaseFacade DatabaseFacade { get; }
        public bool WithoutUI { get; }
        public DatabaseUpdateFacadeProgressBar ProgressBarVM { get; }

        public DatabaseUpdateFacade(IDatabaseFacade databaseFacade, bool withoutUI)
        {
            DatabaseFacade = databaseFacade;
            WithoutUI = withoutUI;
            ProgressBarVM = new DatabaseUpdateFacadeProgressBar(LogFile.Instance, LanguageDict.Instance);
        }

        /// <summary>
        /// True when the database ends at the required version; showMessages shows the outcome
        /// text to the user.
        /// </summary>
        public bool Update(bool showMessages)
        {
            // Before the commit the roles and their default permissions are brought up to date, so
            // a new database has them too.
            UpdateFacadeBigUglyFunction body = new UpdateFacadeBigUglyFunction(ProgressBarVM, DatabaseFacade.ConfigPaths?.ApplicationDataFolderPath,
                (progressBar, cp) => new RecreateFunctionalitesDefaultValue(new UpdateFunction(progressBar, cp)).UpdateFuntionality());
            UpdateProcessTask task = new UpdateProcessTask(DatabaseFacade.ConnectionStringFactory, null, body);
            task.Run();

            if (WithoutUI || Application.Current == null)
            {
                task.TaskObject.Wait();
            }
            else
            {
                WindowsProgressBar window = new WindowsProgressBar(new WindowsProgressBar.WPBOptions(ProgressBarVM, "pack://application:,,,/BridaZa;component/Resources/bridaZa.ico"));
                task.TaskObject.ContinueWith(_ => window.Dispatcher.Invoke(() => { window.CanClose = true; window.Close(); }));
                window.ShowDialog();
                task.TaskObject.Wait();
            }

            bool success = ProgressBarVM.State == DatabaseUpdateFacadeProgressBarStateTypeEnum.Complete;
            if (showMessages)
            {
                MessageBox.Show(ProgressBarVM.StateText, ProgressBarVM.ActionName,
                    MessageBoxButton.OK, success ? MessageBoxImage.Information : MessageBoxImage.Error);
            }
            return success;
        }
    }
}
