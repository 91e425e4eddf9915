/*
 * Brings a SQL Server database from the version number stored in its options table up to the
 * version the application requires. It does this by running embedded SQL scripts and C#
 * data-migration steps in a fixed order. ExecuteWithTransaction wraps Execute in one transaction
 * and calls an optional callback before committing. After a successful commit it may change
 * database options that cannot be set inside a transaction. Execute reads the stored version and
 * enters a switch whose cases chain to the next one with goto, so a database at version N runs
 * every step from N up to the final case and rewrites the DB_VERSION row after each step. Execute
 * sets the fields for the connection, the step counter and the equalization flag, and DoUpdate and
 * ExecuteAfterCommit read them later, so Execute must run first.
 */
using DalbeBex.Controls.ProgressBar;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Common;
using BridaZa.Database.Connection;
using BridaZa.Database.Functions;
using BridaZa.Database.Properties;
using BridaZa.Database.Update.ExtensiveUpdateFunctions;
using BridaZa.Database.Update.ViewModel;
using BridaZa.Stuff;
using BridaZa.Stuff.Providers.Database;
using Newtonsoft.Json;
using NHibernate.Hql.Ast.ANTLR;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace BridaZa.Database.Update
{
    using Resources = BridaZa.Database.Properties.Resources;

    /// <summary>
    /// Holds the state of one upgrade run. Create one instance per run, because the version fields
    /// and the equalization flag are set by Execute and read by later calls.
    /// </summary>
    public class UpdateFacadeBigUglyFunction
    {
        #region Public Constants

        /// <summary>
        /// Marker placed inside script resources between batches. SplitBatchSqlScript cuts on it,
        /// and ExecuteNonQuery sends each piece as its own SqlCommand, because SqlCommand does not
        /// understand client-side GO batch separators. Any text before the first marker becomes the
        /// first batch.
        /// </summary>
        public const string SQL_SEPARATOR = @"GO--######_SPLIT_BATCH_SQL_SCRIPT_HERE_######";
        /// <summary>
        /// Coarser marker that cuts a script into parts. ExecuteNonQuery runs all batches of one
        /// part, then calls the matching IDatabaseUpdateFunction: after the first part it calls
        /// actions[0], after the second actions[1], and so on. This lets C# code run between SQL
        /// stages of a single script.
        /// </summary>
        public const string SQL_RUN_CODE = @"GO--######_SPLIT_BATCH_SQL_TO_RUN_CODE_######";

        #endregion Public Constants

        #region Public Properties

        /// <summary>
        /// Progress and status model that is updated throughout the run and handed to the
        /// per-version update classes. The constructor rejects null, so every method uses it
        /// without a check.
        /// </summary>
        public DatabaseUpdateFacadeProgressBar ProgressBarVM { get; }

        /// <summary>
        /// Passed unchanged to UpdateFrom49To50 in cases 49, 50 and 51. Nothing here validates it,
        /// and null is accepted.
        /// </summary>
        public string ApplicationDataFolderPath { get; }

        #endregion Public Properties

        #region Fields

        /// <summary>
        /// Connection and transaction saved by Execute for DoUpdate, which has no connection
        /// parameter of its own. If DoUpdate ran before Execute, it would see null here.
        /// </summary>
        private IConnectionParameters iConnectionParameters;

        /// <summary>
        /// Copy of the version read from the database at the start of Execute. It picks the switch
        /// entry point, and cases 49, 51 and 100 compare against it or pass it on to the step
        /// classes.
        /// </summary>
        private int startVersion;

        /// <summary>
        /// Step counter shown in the progress title. NextVersionTitleUpdate adds one per step, and
        /// cases 0, 49 and 51 also set it directly. It counts steps, so it moves by one even where
        /// DB_VERSION jumps, as in 10 to 15 or 67 to 70.
        /// </summary>
        private int currentVersion;
        /// <summary>
        /// Set only when case 67 runs the equalization script, and read by ExecuteAfterCommit. A
        /// fresh database (case 0) jumps straight to case 70, so the flag stays false for it.
        /// </summary>
        private bool wasEqualization70 = false;
        /// <summary>
        /// Raw value from DatabaseRawFunctions.GetDatabaseVersion. Execute copies it into
        /// startVersion, and the switch uses that copy.
        /// </summary>
        private int StartVersion;
        /// <summary>
        /// Target taken from DatabaseConstants.APP_REQUIRE_VERSION. It is used only as the upper
        /// number in progress titles.
        /// </summary>
        private int LastVersion;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// runBeforeCommit may be null, because ExecuteWithTransaction invokes it through ?. and
        /// simply skips it then.
        /// </summary>
        public UpdateFacadeBigUglyFunction(DatabaseUpdateFacadeProgressBar viewModel, string applicationDataFolderPath,
                                           Action<DatabaseUpdateFacadeProgressBar, IConnectionParameters> runBeforeCommit)
        {
            // Throwing here stops construction, so ProgressBarVM is non-null for the whole life of
            // the object.
            ProgressBarVM = viewModel ?? throw new ArgumentNullException("viewModel");
            ApplicationDataFolderPath = applicationDataFolderPath;
            RunBeforeCommit = runBeforeCommit;
        }

        #endregion Constructors

        #region  Events

        /// <summary>
        /// This is a public field, so callers can replace or clear it after construction. It is
        /// invoked after every upgrade step has succeeded but before commit, on the same
        /// connection. Anything it writes therefore commits or rolls back together with the
        /// upgrade.
        /// </summary>
        public Action<DatabaseUpdateFacadeProgressBar, IConnectionParameters> RunBeforeCommit;

        #endregion  Events

        #region Private Methods

        /// <summary>
        /// Runs the whole upgrade as one transaction. Any exception from Execute, the callback or
        /// the commit rolls back every script and every DB_VERSION write made so far. The stored
        /// version is then left as it was, and the exception is rethrown. ExecuteAfterCommit runs
        /// only after a successful commit.
        /// </summary>
        public void ExecuteWithTransaction(LazyConnection lConnection)
        {
            ProgressBarVM.StateText = "Rozpoczęcie aktualizacji";
            try
            {
                // LazyConnection holds the transaction. Every command issued below joins it
                // through cp.Transaction, including the commands in DoUpdate and in the step
                // classes that receive cp.
                lConnection.BeginTransaction(IsolationLevel.Unspecified);
                Execute(lConnection);
                // The callback sees the database already at the final version but still
                // uncommitted, so a failure inside it undoes the whole upgrade.
                this.RunBeforeCommit?.Invoke(this.ProgressBarVM, lConnection);
                lConnection.CommitTransaction();
            }
            catch (Exception)
            {
                // Reached for failures in Execute, in the callback or in CommitTransaction itself.
                // In each case the transaction opened above is rolled back before the exception
                // leaves.
                lConnection.RollbackTransaction();
                // A bare throw keeps the original stack trace, so the caller sees the exception of
                // the step that actually failed.
                throw;
            }
            // This call is outside the try block. It runs only after a successful commit, and if
            // it fails the committed upgrade stays in place.
            ExecuteAfterCommit(lConnection.Connection);
        }

        /// <summary>
        /// Runs one script in two levels of pieces. The script is cut on SQL_RUN_CODE into parts,
        /// and each part is cut on SQL_SEPARATOR into batches, all executed on the shared
        /// connection and transaction. After the batches of part b it calls actions[b].Update() if
        /// that action exists. With no actions argument, params supplies an empty array. The first
        /// failing batch throws, so the remaining batches and actions do not run.
        /// </summary>
        private static void ExecuteNonQuery(string query, IConnectionParameters cp, ProgressBarModelView? progressBarVM = null, params IDatabaseUpdateFunction[] actions)
        {
            // Index of the action to call after the current part. It advances once per part, in
            // step with i, so action 0 follows part 0.
            int b = 0;
            // A script with no SQL_RUN_CODE marker yields a single part, which is the script with
            // its leading whitespace removed. A whitespace-only script yields an empty array and
            // runs nothing. A null script throws on the Split call.
            var _ar = SplitBatchSqlScriptToRunCode(query);

            if (progressBarVM != null)
            {
                progressBarVM.Minimum = 0;
                // The maximum is the number of parts plus the number of batches in the whole
                // script cut on SQL_SEPARATOR alone. For example, a script with one SQL_SEPARATOR
                // and no SQL_RUN_CODE has one part and two batches, so Maximum is 3. Value starts
                // at 1 and rises once per batch and once per part.
                progressBarVM.Maximum = _ar.Length + SplitBatchSqlScript(query).Length;
                progressBarVM.Value = 1;
            }

            for (int i = 0; i < _ar.Length; i++)
            {
                // Each part is cut again, so a SQL_SEPARATOR only separates batches within the
                // part it sits in.
                var splittedQuery = SplitBatchSqlScript(_ar[i]);

                foreach (var textOfQuery in splittedQuery)
                {
                    // A new command is created for each batch and disposed right after. Passing
                    // cp.Transaction is required, because SqlClient rejects a command on a
                    // connection with a pending local transaction unless the command is enlisted
                    // in it.
                    using (var cmd = new SqlCommand(textOfQuery, cp.Connection, cp.Transaction))
                        cmd.ExecuteNonQuery();

                    if (progressBarVM != null)
                        progressBarVM.Value++;
                }

                // The null check covers an explicit null array. The length check lets a script
                // have more parts than actions, and the extra parts run with no action after them.
                if (actions != null && b < actions.Length)
                {
                    actions[b].Update();
                }

                b++;

                // This second increment counts the finished part itself, separately from its
                // batches.
                if (progressBarVM != null)
                    progressBarVM.Value++;
            }
        }

        /// <summary>
        /// Empty and whitespace-only pieces are dropped and leading whitespace is trimmed. A marker
        /// at the start or end of a script, or two markers in a row, therefore produce no empty
        /// command. Trailing whitespace in a piece is kept.
        /// </summary>
        public static string[] SplitBatchSqlScript(string query)
        {
            return query.Split(SQL_SEPARATOR, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.TrimStart())
                        .Where(x => !String.IsNullOrWhiteSpace(x))
                        .ToArray();
        }

        /// <summary>
        /// Follows the same rules as SplitBatchSqlScript but cuts on the coarser SQL_RUN_CODE
        /// marker. ExecuteNonQuery later cuts each resulting part into batches.
        /// </summary>
        public static string[] SplitBatchSqlScriptToRunCode(string query)
        {
            return query.Split(SQL_RUN_CODE, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.TrimStart())
                        .Where(x => !String.IsNullOrWhiteSpace(x))
                        .ToArray();
        }

        /// <summary>
        /// Raises the counter by one through the ref argument, then shows it next to LastVersion.
        /// Every caller passes currentVersion, so the field itself moves: after the 44 to 45 step
        /// it holds 45.
        /// </summary>
        private void NextVersionTitleUpdate(ProgressBarModelView progressBar, int beginVersion, ref int value)
        {
            value++;
            ProgressBarVM.VersionTitleUpdate(value, LastVersion);
        }

        /// <summary>
        /// Reads the stored version and enters the switch at that case. Each case ends with a goto
        /// to the next, so one call runs the whole chain from the start version to case 100. A
        /// typical step runs its scripts and C# migrations, updates the DB_VERSION row, then
        /// refreshes the title. The version is written after every step on the caller's connection,
        /// so through ExecuteWithTransaction a failure mid-chain rolls back to the version read
        /// here.
        /// </summary>
        public void Execute(LazyConnection lConnection)
        {
            // Everything below is decided by this number, which is read from the database rather
            // than passed in.
            StartVersion = DatabaseRawFunctions.GetDatabaseVersion(lConnection);

            LastVersion = DatabaseConstants.APP_REQUIRE_VERSION;
            // Shows the starting and target numbers before any step runs.
            ProgressBarVM.VersionTitleUpdate(StartVersion, LastVersion);

            // Stored for DoUpdate, which reaches the connection only through this field.
            this.iConnectionParameters = lConnection;
            IConnectionParameters cp = lConnection;
            var progressBar = this.ProgressBarVM;
            startVersion = StartVersion;
            // The counter starts at the stored version. Each NextVersionTitleUpdate then raises it
            // by one.
            currentVersion = startVersion;

            // Cases 11 to 14, and any number without a case (such as 68, 69, a negative value or a
            // value above 100), throw before any SQL runs. Every other listed value runs through
            // to case 100.
            switch (startVersion)
            {
                // An empty database (version 0) gets the full v70 structure from one script
                // instead of replaying the older upgrades, then continues from case 70. Here the
                // DB_VERSION row is created with an INSERT, while every later step updates it.
                case 0:
                    // Log may be null, and the ?. skips the trace in that case. The same text is
                    // also set as the action label on the next line.
                    this.ProgressBarVM.Log?.Report(TraceEventType.Transfer, 0, "Tworzenie struktury bazy w wersji 70...");
                    progressBar.ActionName = "Tworzenie struktury bazy w wersji 70...";
                    // Only this call and the one in case 95 pass a progress model, so only these
                    // two scripts move the bar batch by batch.
                    ExecuteNonQuery(Resources.structure_full_v70, cp, progressBar);
                    // No progress model is passed, so this short INSERT leaves the bar as the
                    // structure script left it.
                    ExecuteNonQuery(@" INSERT INTO [dbo].[options](id, value) VALUES('DB_VERSION', '70')", cp);
                    // Set directly so that the title step in case 70 shows 71.
                    currentVersion = 70;
                    goto case 70;

                case 1:
                    // The version UPDATE is concatenated onto the script text, so it runs as part
                    // of the script's last batch in the same ExecuteNonQuery call.
                    ExecuteNonQuery(Resources.update_v01_to_v02 + " UPDATE [dbo].[options] SET value = '2' WHERE id = 'DB_VERSION'", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 2;

                // Step 2 to 3 has no script. This case only advances the counter, so a database at
                // 2 goes straight on to the 3 to 4 script.
                case 2:
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 3;

                case 3:
                    // Same pattern as case 1: script text plus the appended version UPDATE,
                    // executed together, then the counter advances.
                    ExecuteNonQuery(Resources.update_v03_to_v04 + "UPDATE [dbo].[options] SET value = '4' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 4;

                case 4:
                    ExecuteNonQuery(Resources.update_v04_to_v05 + "UPDATE [dbo].[options] SET value = '5' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 5;

                case 5:
                    ExecuteNonQuery(Resources.update_v05_to_v06 + "UPDATE [dbo].[options] SET value = '6' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 6;

                case 6:
                    ExecuteNonQuery(Resources.update_v06_to_v07 + "UPDATE [dbo].[options] SET value = '7' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 7;

                case 7:
                    ExecuteNonQuery(Resources.update_v07_to_v08 + "UPDATE [dbo].[options] SET value = '8' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 8;

                case 8:
                    ExecuteNonQuery(Resources.update_v08_to_v09 + "UPDATE [dbo].[options] SET value = '9' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 9;

                case 9:
                    ExecuteNonQuery(Resources.update_v09_to_v10 + "UPDATE [dbo].[options] SET value = '10' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 10;

                case 10:
                    // Four script parts take 10 straight to 15, each split and executed on its
                    // own. DB_VERSION is then set to 15 in a separate call.
                    ExecuteNonQuery(Resources.update_v10_to_v15_part1, cp);
                    ExecuteNonQuery(Resources.update_v10_to_v15_part2, cp);
                    ExecuteNonQuery(Resources.update_v10_to_v15_part3, cp);
                    ExecuteNonQuery(Resources.update_v10_to_v15_part4, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '15' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 15;

                // Versions 11 to 14 have no upgrade path. They throw a dedicated exception type,
                // unlike the generic Exception in default, and the message text comes from the
                // language dictionary.
                case 11:
                case 12:
                case 13:
                case 14:
                    throw new UpdateVersion11_14Exception(LanguageDict.GetText("txtDBCantUpdate"));

                case 15:
                    ExecuteNonQuery(Resources.update_v15_to_v16 + @"UPDATE [dbo].[options] SET value = '16' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 16;

                case 16:
                    // Multi-part steps run each part as a separate ExecuteNonQuery call. The parts
                    // still share the transaction, so under ExecuteWithTransaction a failure in
                    // part3 also undoes parts 1 and 2.
                    ExecuteNonQuery(Resources.update_v16_to_v17_part1, cp);
                    ExecuteNonQuery(Resources.update_v16_to_v17_part2, cp);
                    ExecuteNonQuery(Resources.update_v16_to_v17_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '17' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 17;

                case 17:
                    ExecuteNonQuery(Resources.update_v17_to_v18_part1, cp);
                    ExecuteNonQuery(Resources.update_v17_to_v18_part2, cp);
                    ExecuteNonQuery(Resources.update_v17_to_v18_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '18' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 18;

                case 18:
                    ExecuteNonQuery(Resources.update_v18_to_v19_part1, cp);
                    ExecuteNonQuery(Resources.update_v18_to_v19_part2, cp);
                    ExecuteNonQuery(Resources.update_v18_to_v19_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '19' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 19;

                case 19:
                    ExecuteNonQuery(Resources.update_v19_to_v20_part1, cp);
                    ExecuteNonQuery(Resources.update_v19_to_v20_part2, cp);
                    ExecuteNonQuery(Resources.update_v19_to_v20_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '20' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 20;

                case 20:
                    ExecuteNonQuery(Resources.update_v20_to_v21_part1, cp);
                    ExecuteNonQuery(Resources.update_v20_to_v21_part2, cp);
                    ExecuteNonQuery(Resources.update_v20_to_v21_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '21' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 21;

                case 21:
                    // Some steps, such as 21 to 22 and 28 to 29, run no script and only rewrite
                    // the version number.
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '22' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 22;

                case 22:
                    ExecuteNonQuery(Resources.update_v22_to_v23, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '23' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 23;

                case 23:
                    ExecuteNonQuery(Resources.update_v23_to_v24_part1, cp);
                    ExecuteNonQuery(Resources.update_v23_to_v24_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '24' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 24;

                case 24:
                    ExecuteNonQuery(Resources.update_v24_to_v25_part1, cp);
                    ExecuteNonQuery(Resources.update_v24_to_v25_part2, cp);
                    ExecuteNonQuery(Resources.update_v24_to_v25_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '25' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 25;

                case 25:
                    ExecuteNonQuery(Resources.update_v25_to_v26, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '26' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 26;

                case 26:
                    ExecuteNonQuery(Resources.update_v26_to_v27, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '27' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 27;

                case 27:
                    ExecuteNonQuery(Resources.update_v27_to_v28, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '28' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 28;

                case 28:
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '29' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 29;

                case 29:
                    ExecuteNonQuery(Resources.update_v29_to_v30, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '30' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 30;

                case 30:
                    // Step 30 to 31 runs no SQL resource. UpdateFrom30To31 receives the raw
                    // connection and transaction instead of cp, and only the version UPDATE
                    // follows it.
                    var koU30_31 = new UpdateFrom30To31();
                    koU30_31.Update(cp.Connection, cp.Transaction);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '31' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 31;

                case 31:
                    ExecuteNonQuery(Resources.update_v31_to_v32_part1, cp);
                    ExecuteNonQuery(Resources.update_v31_to_v32_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '32' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 32;

                case 32:
                    ExecuteNonQuery(Resources.update_v32_to_v33, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '33' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 33;

                case 33:
                    ExecuteNonQuery(Resources.update_v33_to_v34_part1, cp);
                    ExecuteNonQuery(Resources.update_v33_to_v34_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '34' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 34;

                case 34:
                    ExecuteNonQuery(Resources.update_v34_to_v35_part1, cp);
                    ExecuteNonQuery(Resources.update_v34_to_v35_part2, cp);
                    ExecuteNonQuery(Resources.update_v34_to_v35_part3, cp);
                    ExecuteNonQuery(Resources.update_v34_to_v35_part4, cp);
                    ExecuteNonQuery(Resources.update_v34_to_v35_part5, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '35' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 35;

                case 35:
                    ExecuteNonQuery(Resources.update_v35_to_v36_part1, cp);
                    ExecuteNonQuery(Resources.update_v35_to_v36_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '36' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 36;

                case 36:
                    ExecuteNonQuery(Resources.update_v36_to_v37, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '37' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 37;

                case 37:
                    ExecuteNonQuery(Resources.update_v37_to_v38, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '38' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 38;

                case 38:
                    ExecuteNonQuery(Resources.update_v38_to_v39_part1, cp);
                    ExecuteNonQuery(Resources.update_v38_to_v39_part2, cp);
                    ExecuteNonQuery(Resources.update_v38_to_v39_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '39' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 39;

                case 39:
                    ExecuteNonQuery(Resources.update_v39_to_v40, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '40' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 40;

                case 40:
                    ExecuteNonQuery(Resources.update_v40_to_v41_part1, cp);
                    ExecuteNonQuery(Resources.update_v40_to_v41_part2, cp);
                    ExecuteNonQuery(Resources.update_v40_to_v41_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '41' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 41;

                case 41:
                    ExecuteNonQuery(Resources.update_v41_to_v42, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '42' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 42;

                case 42:
                    ExecuteNonQuery(Resources.update_v42_to_v43_part1, cp);
                    ExecuteNonQuery(Resources.update_v42_to_v43_part2, cp);
                    ExecuteNonQuery(Resources.update_v42_to_v43_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '43' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 43;

                case 43:
                    ExecuteNonQuery(Resources.update_v43_to_v44, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '44' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 44;

                case 44:
                    ExecuteNonQuery(Resources.update_v44_to_v45_part1, cp);
                    // The C# migration runs between the script parts, so it works on the database
                    // state after part1 and before part2.
                    var ud44 = new UpdateFrom44To45(progressBar, cp);
                    ud44.Update();
                    ExecuteNonQuery(Resources.update_v44_to_v45_part2, cp);
                    ExecuteNonQuery(Resources.update_v44_to_v45_part3a, cp);
                    ExecuteNonQuery(Resources.update_v44_to_v45_part3b, cp);
                    ExecuteNonQuery(Resources.update_v44_to_v45_part4, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '45' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 45;

                case 45:
                    ExecuteNonQuery(Resources.update_v45_to_v46, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '46' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 46;

                case 46:
                    ExecuteNonQuery(Resources.update_v46_to_v47_part1, cp);
                    // Same ordering as step 44: part1 script, then C# migration, then the
                    // remaining parts.
                    var ud46 = new UpdateFrom46To47(progressBar, cp);
                    ud46.Update();
                    ExecuteNonQuery(Resources.update_v46_to_v47_part2, cp);
                    ExecuteNonQuery(Resources.update_v46_to_v47_part3, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '47' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 47;

                case 47:
                    ExecuteNonQuery(Resources.update_v47_to_v48, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '48' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 48;

                case 48:
                    ExecuteNonQuery(Resources.update_v48_to_v49, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '49' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 49;

                case 49:
                    // Runs the update_v50_to_v51 script, then builds the step object with the
                    // start version and step number 49. The path after the date-time update
                    // depends on startVersion.
                    ExecuteNonQuery(Resources.update_v50_to_v51, cp);
                    // C# scopes a variable declared in one switch section to the whole switch
                    // block, so cases 50 and 51 assign ud49 again without redeclaring it.
                    UpdateFrom49To50 ud49 = new UpdateFrom49To50(progressBar, cp, startVersion, 49, this.ApplicationDataFolderPath);

                    ud49.UpdateDateTimeForCard();

                    // A database that started below 47 skips case 51 entirely. The counter is set
                    // to 51, the title step raises it to 52, and the explicit assignment keeps it
                    // at 52 before the jump to case 52.
                    if (startVersion < 47)
                    {
                        ud49.UpdateWithOutRecorveryData();
                        currentVersion = 51;
                        ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '51' WHERE id = 'DB_VERSION';", cp);
                        NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                        currentVersion = 52;
                        goto case 52;
                    }

                    // A database that started at 47, 48 or 49 takes the recovery-data path, then
                    // version 51 is written.
                    ud49.UpdateWithRecorveryData();
                    currentVersion = 51;
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '51' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);

                    // NextVersionTitleUpdate has just raised currentVersion from 51 to 52, so on
                    // this path the test is false and execution continues below.
                    if (currentVersion == 51)
                    {
                        currentVersion = 52;
                        goto case 52;
                    }

                    // The counter goes back to 51 so that the title step in case 51 shows 52. Case
                    // 51 then runs its own script and RepeairRecorveryData.
                    currentVersion = 51;
                    goto case 51;

                case 50:
                    // Entry at 50: the step object gets step number 50 and only the date-time
                    // update runs. DB_VERSION becomes 51 without a title update, and case 51
                    // follows.
                    ud49 = new UpdateFrom49To50(progressBar, cp, startVersion, 50, this.ApplicationDataFolderPath);
                    ud49.UpdateDateTimeForCard();
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '51' WHERE id = 'DB_VERSION';", cp);
                    goto case 51;

                case 51:
                    // Every entry point from 47 through 51 reaches this case, except starts below
                    // 47 coming from case 49. It ends by writing 52.
                    ExecuteNonQuery(Resources.update_v50_to_v51, cp);
                    ud49 = new UpdateFrom49To50(progressBar, cp, startVersion, 51, this.ApplicationDataFolderPath);
                    ud49.RepeairRecorveryData();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '52' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 52;

                case 52:
                    ExecuteNonQuery(Resources.update_v52_to_v53, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '53' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 53;

                case 53:
                    // Steps from here on set ActionName before their work, so the progress view
                    // names the current step.
                    progressBar.ActionName = "Aktualizacja wszystkich Programów Terapii.";
                    // Here the C# migration runs before the 53 to 54 script, the reverse of steps
                    // such as 60 and 63, where the script comes first.
                    var ud53 = new UpdateFrom53To54(progressBar, cp);
                    ud53.Update();

                    ExecuteNonQuery(Resources.update_v53_to_v54, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '54' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 54;

                case 54:
                    progressBar.ActionName = "Naprawa danych w Programach Terapii dla narzędzia KORP.";
                    var ud54 = new UpdateFrom54To55(progressBar, cp);
                    ud54.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '55' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 55;

                case 55:
                    progressBar.ActionName = "Ponowne numerowanie kart C w badaniu...";
                    var ud55 = new UpdateFrom55To56(progressBar, cp);
                    ud55.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '56' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 56;

                case 56:
                    ExecuteNonQuery(Resources.update_v56_to_v57, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '57' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 57;

                case 57:
                    progressBar.ActionName = "Aktualizacja zapisanych planów terapii...";
                    var ud57 = new UpdateFrom57To58(progressBar, cp);
                    ud57.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '58' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 58;

                case 58:
                    progressBar.ActionName = "Słowniki";
                    ExecuteNonQuery(Resources.update_v58_to_v59, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '59' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 59;

                case 59:
                    progressBar.ActionName = "Zarządzanie uprawnieniami...";
                    ExecuteNonQuery(Resources.update_v59_to_v60_part1, cp);
                    ExecuteNonQuery(Resources.update_v59_to_v60_part2, cp);
                    ExecuteNonQuery(Resources.update_v59_to_v60_part3, cp);

                    // The C# step runs only after all three script parts have run.
                    var ud59 = new UpdateFrom59To60(progressBar, cp);
                    ud59.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '60' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 60;

                case 60:
                    progressBar.ActionName = "Aktualizacja wyników (typu nie dotyczy) w badaniach...";
                    ExecuteNonQuery(Resources.update_v60_to_v61, cp);

                    var ud60 = new UpdateFrom60To61(progressBar, cp);
                    ud60.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '61' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 61;

                case 61:
                    progressBar.ActionName = "Dane podstawowe pacjenta";
                    ExecuteNonQuery(Resources.update_v61_to_v62_part1, cp);
                    ExecuteNonQuery(Resources.update_v61_to_v62_part2, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '62' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 62;

                case 62:
                    progressBar.ActionName = "Aktualizacja o nowe dane użytkownika";
                    ExecuteNonQuery(Resources.update_v62_to_v63_part1, cp);
                    ExecuteNonQuery(Resources.update_v62_to_v63_part2, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '63' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 63;

                case 63:
                    progressBar.ActionName = "Aktualizacja przełączników w bazie danych wraz dodaniem wartości";
                    ExecuteNonQuery(Resources.update_v63_to_v64, cp);

                    var ud63 = new UpdateFrom63To64(progressBar, cp);
                    ud63.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '64' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 64;

                case 64:
                    progressBar.ActionName = "Dodanie certyfikatu KOLD-PT";
                    ExecuteNonQuery(Resources.update_v64_to_v65, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '65' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 65;

                case 65:
                    progressBar.ActionName = "Poprawa wyników w starej wersji programu...";
                    var ud65 = new UpdateFrom65To66(progressBar, cp);
                    ud65.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '66' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 66;

                case 66:
                    progressBar.ActionName = "Poprawa nazw kolumn w bazie danych...";
                    ExecuteNonQuery(Resources.update_v52_to_v53, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '67' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 67;

                case 67:
                    progressBar.ActionName = "Wyrównanie wersji";
                    // Equalization: one script lifts the database from 67 straight to 70, since 68
                    // and 69 have no case. The counter moves by one here.
                    ExecuteNonQuery(Resources.update_equalization_to_v70, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '70' WHERE id = 'DB_VERSION';", cp);
                    // Makes ExecuteAfterCommit switch on ANSI_NULLS, ANSI_PADDING and
                    // QUOTED_IDENTIFIER once the transaction commits.
                    this.wasEqualization70 = true;
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 70;

                case 70:
                    // Both the fresh-database path (case 0) and the equalization path (case 67)
                    // continue from this case.
                    progressBar.ActionName = "Dodanie tabeli dla karty orzeczeń i opinii oraz tabeli dla zespołu osób";
                    ExecuteNonQuery(Resources.update_v70_to_v71, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '71' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 71;

                case 71:
                    progressBar.ActionName = "Karta pacjenta nowe pola";
                    ExecuteNonQuery(Resources.update_v71_to_v72, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '72' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 72;

                case 72:
                    progressBar.ActionName = "Konwersja zamówień";
                    // UpdateFrom72To73 does the whole step in C#, and only the version write
                    // follows it.
                    var ud71 = new UpdateFrom72To73(progressBar, cp);
                    ud71.Update();

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '73' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 73;

                case 73:
                    progressBar.ActionName = "Dodawanie funkcjonalności pinezki";
                    ExecuteNonQuery(Resources.update_v73_to_v74, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '74' WHERE id = 'DB_VERSION'", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 74;

                case 74:
                    progressBar.ActionName = "Rozszerzenie funkcjonalności karty pracownika...";
                    ExecuteNonQuery(Resources.update_v74_to_v75_part1, cp);
                    // The C# migration sits between the two script parts, as in steps 44 and 46.
                    var ud73 = new UpdateFrom74To75(progressBar, cp);
                    ud73.Update();

                    ExecuteNonQuery(Resources.update_v74_to_v75_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '75' WHERE id = 'DB_VERSION'", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 75;

                case 75:
                    progressBar.ActionName = "Dodanie nowych słowników...";
                    ExecuteNonQuery(Resources.update_v75_to_v76_part1, cp);
                    ExecuteNonQuery(Resources.update_v75_to_v76_part2, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '76' WHERE id = 'DB_VERSION'", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 76;

                case 76:
                    progressBar.ActionName = "Obsługa grup pacjentów";
                    ExecuteNonQuery(Resources.update_v76_to_v77, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '77' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 77;

                case 77:
                    progressBar.ActionName = "Poprawa programów terapii...";
                    ExecuteNonQuery(Resources.update_v77_to_v78, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '78' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 78;

                case 78:
                    progressBar.ActionName = "Dodanie dla pacjenta adresu zameldowania";
                    ExecuteNonQuery(Resources.update_v78_to_v79, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '79' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 79;

                case 79:
                    progressBar.ActionName = "Dodanie przypisania do pracownika";
                    ExecuteNonQuery(Resources.update_v79_to_v80, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '80' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 80;

                case 80:
                    progressBar.ActionName = "Słowniki - poprawa kolumn";
                    ExecuteNonQuery(Resources.update_v80_to_v81, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '81' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 81;

                case 81:
                    ExecuteNonQuery(Resources.update_v81_to_v82, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '82' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 82;

                case 82:
                    progressBar.ActionName = "Dodanie uprawnień do listy pacjentów";
                    ExecuteNonQuery(Resources.update_v82_to_v83, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '83' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 83;

                case 83:
                    progressBar.ActionName = "Słowniki specjalizacji";
                    ExecuteNonQuery(Resources.update_v83_to_v84, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '84' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 84;

                case 84:
                    // This step goes through DoUpdate. With no Query set, DoUpdate loads the
                    // resource named update_v84_to_v85, runs it, writes 85 and advances the
                    // counter, so no version UPDATE follows here.
                    var _uInfo = new UpdateInfo()
                    {
                        ActionName = "Aktualizacja słowników",
                        DestinationVersion = 85
                    };
                    DoUpdate(_uInfo);
                    goto case 85;

                case 85:
                    progressBar.ActionName = "Ograniczanie widoczności dokumentów w pracownikach";
                    ExecuteNonQuery(Resources.update_v85_to_v86_part1, cp);
                    var ud85 = new UpdateFrom85To86(progressBar, cp);
                    ud85.Update();

                    ExecuteNonQuery(Resources.update_v85_to_v86_part2, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '86' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 86;

                case 86:
                    progressBar.ActionName = "Usuwanie niepotrzebnych danych";
                    ExecuteNonQuery(Resources.update_v86_to_v87, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '87' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 87;

                case 87:
                    progressBar.ActionName = "Dodanie brakujących kolumn w orzeczeniach i opiniach";
                    ExecuteNonQuery(Resources.update_v87_to_v88, cp);

                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '88' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 88;

                case 88:
                    progressBar.ActionName = "Dodawanie stanowiska neurologopeda";

                    ExecuteNonQuery(Resources.update_v88_to_v89, cp);
                    ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '89' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 89;

                case 89:
                    progressBar.ActionName = "Poprawa treści druku MEN";

                    // Two direct UPDATEs rewrite typ_karty values in karta_main, each matching one
                    // exact old code, before version 90 is written. No script resource is used.
                    ExecuteNonQuery("UPDATE [dbo].[karta_main] SET typ_karty = 'MEN-I/54/2' WHERE typ_karty = 'MEM-I/54/2'", cp);
                    ExecuteNonQuery("UPDATE [dbo].[karta_main] SET typ_karty = 'MEN-I/74' WHERE typ_karty = 'MEM-I/74'", cp);
                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '90' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 90;

                case 90:
                    progressBar.ActionName = "Zarządzanie użytkownikami";

                    ExecuteNonQuery(Resources.update_v90_to_v91, cp);
                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '91' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 91;

                case 91:
                    progressBar.ActionName = "Podstawowa struktura organizacyjnyjna";

                    ExecuteNonQuery(Resources.update_v91_to_v92, cp);
                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '92' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 92;

                case 92:
                    progressBar.ActionName = "Słownik nazw zespołów pracowniczych";

                    ExecuteNonQuery(Resources.update_v92_to_v93, cp);
                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '93' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 93;

                case 93:
                    progressBar.ActionName = "Tworzenie obsługi grup pacjentów";
                    ExecuteNonQuery(Resources.update_v93_to_v94_part1, cp);

                    // This step and step 94 pass this.ProgressBarVM, which is the same object as
                    // the progressBar local.
                    var ud93 = new UpdateFrom93To94(this.ProgressBarVM, cp);
                    ud93.Update();

                    ExecuteNonQuery(Resources.update_v93_to_v94_part2, cp);

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '94' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 94;

                case 94:
                    progressBar.ActionName = "Tworzenie obsługi zespołów pracowniczych";
                    ExecuteNonQuery(Resources.update_v94_to_v95_part1, cp);

                    var ud94 = new UpdateFrom94To95(this.ProgressBarVM, cp);
                    ud94.Update();

                    ExecuteNonQuery(Resources.update_v94_to_v95_part2, cp);

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '95' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 95;

                case 95:
                    progressBar.ActionName = "Upraszczanie sposobu przypisania pracownika do pacjenta/ucznia";
                    // This is the only call that passes an action. UpdateFrom95To96.Update runs
                    // after the batches of the script's first SQL_RUN_CODE part, and the progress
                    // bar tracks each batch and part.
                    ExecuteNonQuery(Resources.update_v95_to_v96, cp, this.ProgressBarVM,
                      new UpdateFrom95To96(this.ProgressBarVM, cp));

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '96' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 96;

                case 96:
                    progressBar.ActionName = "Struktura dokumentów, dokument notatka";

                    ExecuteNonQuery(Resources.update_v96_to_v97, cp);
                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '97' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 97;

                case 97:
                    progressBar.ActionName = "Dodanie pól miejscowość i data do dokumentu notatka oraz pola miejscowość do struktury organizacyjnej";
                    ExecuteNonQuery(Resources.update_v97_to_v98, cp);

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '98' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 98;

                case 98:
                    progressBar.ActionName = "Kojarzenie dokumentów z grupą pacjentów i zespołem pracowników.";
                    ExecuteNonQuery(Resources.update_v98_to_v99, cp);

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '99' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 99;

                case 99:
                    progressBar.ActionName = "Kojarzenie dokumentów z grupą pacjentów i zespołem pracowników cd.";
                    ExecuteNonQuery(Resources.update_v99_to_v100, cp);

                    ExecuteNonQuery("UPDATE [dbo].[options] SET value = '100' WHERE id = 'DB_VERSION';", cp);
                    NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
                    goto case 100;

                case 100:
                    // Final case: it breaks out of the switch instead of jumping on. Only a
                    // database created in this call (start version 0) gets an initial
                    // archiwizacja_log row.
                    if (startVersion == 0)
                    {
                        using(var cmd = new SqlCommand("INSERT INTO archiwizacja_log(czas, id_uzytkownika, login) VALUES(@param_czas, @param_iduser, @param_login)",
                                                     cp.Connection,
                                                     cp.Transaction))
                        {
                            // The time is obtained through DatabaseRawFunctions.GetUTCDateTime on
                            // the same connection and transaction. The values are bound as
                            // parameters, not concatenated into the SQL.
                            cmd.Parameters.Add("@param_czas", SqlDbType.DateTime).Value = DatabaseRawFunctions.GetUTCDateTime(cp);
                            cmd.Parameters.Add("@param_iduser", SqlDbType.Int).Value = -1;
                            cmd.Parameters.Add("@param_login", SqlDbType.NChar).Value = "brak_kopii_wartość_początkowa";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    break;

                default:
                    // Reached for versions with no case, such as 68, 69 or above 100. The message
                    // names both the stored version and the required one.
                    throw new Exception($"Nie można wykonać aktualizacji bazy danych dla wersji {startVersion}. " +
                                        $"Aktualizacja bazy danych do wersji {DatabaseConstants.APP_REQUIRE_VERSION}.\nPrawdopodobnie wersja deweloperska.");
            }
        }

        /// <summary>
        /// Runs outside any transaction, because SQL Server does not allow ALTER DATABASE inside a
        /// user transaction. WITH ROLLBACK IMMEDIATE rolls back other sessions' open transactions
        /// so that they do not block the option change.
        /// </summary>
        public void ExecuteAfterCommit(SqlConnection conn)
        {// Funkcja wykonywana jest po commit.
            // Any closing bracket in the database name is doubled so the name stays inside its
            // bracket quoting. For a database named a]b the text becomes [a]]b].
            if (wasEqualization70 == true)
                using (var cmd = new SqlCommand("ALTER DATABASE [" + conn.Database.Replace("]", "]]") +"] SET ANSI_NULLS ON, ANSI_PADDING ON, QUOTED_IDENTIFIER ON WITH ROLLBACK IMMEDIATE", conn))
                    cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Describes one step for DoUpdate: a label for the progress view, optional script text and
        /// the version to write. The defaults are a null label, a null query (meaning load the
        /// script from resources by name) and version -1, which DoUpdate rejects.
        /// </summary>
        public class UpdateInfo
        {
            public string ActionName;
            public string Query;
            public int DestinationVersion;

            /// <summary>
            /// An object initializer, as in case 84, runs this constructor with the defaults first
            /// and then overwrites the named fields.
            /// </summary>
            public UpdateInfo(string ActionName = null, string Query = null, int DestinationVersion = -1)
            {
                this.ActionName = ActionName;
                this.Query = Query;
                this.DestinationVersion = DestinationVersion;
            }
        }

        /// <summary>
        /// Generic runner for one step. It checks the target, resolves the script, sets the action
        /// label, runs the script and then the version UPDATE on the connection saved by Execute,
        /// and advances the counter. It depends on Execute having set iConnectionParameters and
        /// currentVersion first.
        /// </summary>
        private void DoUpdate(UpdateInfo uInfo)
        {
            // Catches an UpdateInfo whose DestinationVersion was left at its -1 default.
            if (uInfo.DestinationVersion < 0)
            {
                throw new Exception("Destination version of database is under zero. Check UpdateFacadeBigUglyFunction.Execution method.");
            }

            string query = uInfo.Query;
            if (query == null)
            {
                // The resource name is built from the target, so 85 gives update_v84_to_v85. The
                // numbers are not zero-padded, so a target of 9 would look up update_v8_to_v9.
                // ResourceManager.GetString returns null for a missing name, and that null then
                // fails inside ExecuteNonQuery.
                query = Resources.ResourceManager.GetString($"update_v{uInfo.DestinationVersion-1}_to_v{uInfo.DestinationVersion}", Resources.Culture);
            }

            ProgressBarModelView progressBar = this.ProgressBarVM;
            progressBar.ActionName = uInfo.ActionName;
            // Runs without a progress model, so only the action label changes while the script
            // runs.
            ExecuteNonQuery(query, this.iConnectionParameters);
            // The version is an int converted to text, so only digits enter the concatenated SQL,
            // since negative values were rejected above.
            ExecuteNonQuery(@"UPDATE [dbo].[options] SET value = '" + uInfo.DestinationVersion.ToString() + "' WHERE id = 'DB_VERSION';", this.iConnectionParameters);

            // Keeps the step counter in line with the other cases, so this step counts as one step
            // like every case that writes its own version.
            NextVersionTitleUpdate(progressBar, startVersion, ref currentVersion);
        }

        #endregion Private Methods
    }
}
