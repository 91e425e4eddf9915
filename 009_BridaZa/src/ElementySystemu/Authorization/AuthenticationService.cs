/*
 * Signs users in against the user table, either by login and password or by a key remembered for
 * the current Windows account on this computer, and builds the resulting KomIdentity. It also
 * saves new or edited users, logs each change as an activity and broadcasts USER_UPDATE_DATA. A
 * remembered login joins three things: a GUID kept in the application settings under the machine
 * config file name, the Windows user SID, and a UserAutoLogin row that also stores the
 * account-domain SID. GetGUID, SetGUID and GetListGUID handle the settings side, and the remember
 * and clear methods handle the database side. Most database methods open their own IDatabaseUse,
 * and the Activity logger reuses that connection through DatabaseReUseFactory.
 */
using DalbeBex.Common;
using DalbeBex.Controls.Events.Broadcast;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication;
using BridaZa.Authentication.Activities;
using static BridaZa.Authentication.DataSets;
using BridaZa.Authentication.DataSetsTableAdapters;
using BridaZa.Database.Main;
using BridaZa.Database.Connection;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.ElementySystemu.Database;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Database.Schemas;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Activity = BridaZa.ElementySystemu.Database.Activity;

namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>
    /// Holds no state except the config, so each call works from the database and the settings as
    /// they are at that moment.
    /// </summary>
    public class AuthenticationService
    {
        /// <summary>
        /// Supplies the database facade, request services and paths, and is fixed at construction.
        /// </summary>
        public IBridaZaConfig KKConfig { get; }
        /// <summary>
        /// Read through KKConfig on every access, so it follows whatever facade the config holds
        /// when the call runs.
        /// </summary>
        public IDatabaseProvider DatabaseProvider { get { return KKConfig.DatabaseFacade; } }

        /// <summary>
        /// Uses the process-wide GlobalConfig.Current.
        /// </summary>
        public AuthenticationService() : this(GlobalConfig.Current) { }
        public AuthenticationService(IBridaZaConfig kkConfig)
        {
            KKConfig = kkConfig;
        }

        /// <summary>
        /// Looks the user up by login and password through GetDataToLogin, so the match is made by
        /// that query. Throws UnauthorizedAccessException for an empty login, no match or a hidden
        /// user, and a plain Exception when more than one row matches. On success the row's role
        /// may be replaced from specialRole before the identity is built.
        /// </summary>
        public KomIdentity AuthenticateUser(string username, string password, string specialRole = null)
        {
            if (username == null || username.Length == 0)
                throw new UnauthorizedAccessException(LanguageDict.GetText("txtASWrongUser"));

            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                uzytkownicyDataTable userData = new uzytkownicyTableAdapter { Connection = use.Connection }.GetDataToLogin(username, password);
                if (userData.Count == 0)
                    throw new UnauthorizedAccessException(LanguageDict.GetText("txtASWrongUserOrPassword"));
                // Two rows for one login and password are treated as a data error, not as a failed
                // sign-in.
                if (userData.Count > 1)
                    throw new System.Exception(LanguageDict.GetText("txtASDBConcurrencyException2"));
                // An inactive user is refused with a message built from the login, the first name
                // and surname joined by a comma, and the hidden description.
                if (userData[0].hidden)
                    throw new UnauthorizedAccessException(LanguageDict.GetText("BridaZa.Authentication.Login.IsInactive", username, string.Join(", ",new[] { userData[0].Imie, userData[0].Nazwisko }), userData[0].hidden_description));

                // Certificates are loaded on the same connection by the user's id and passed to
                // SignedInIdentity along with the row.
                EmployeeCertificatesTableAdapter certificatesAdapter = new EmployeeCertificatesTableAdapter();
                certificatesAdapter.Connection = use.Connection;
                EmployeeCertificatesDataTable dtCertificates = new EmployeeCertificatesDataTable();
                certificatesAdapter.FillByEmployeeId(dtCertificates, userData[0].id);


                // SetSpecialRole changes the row in place, so it has to run before the row is
                // loaded into the identity.
                SetSpecialRole(userData[0], specialRole);
                return SignedInIdentity(userData[0], dtCertificates);
            }
        }

        /// <summary>
        /// The identity of a user signed in by login and password or as the user remembered on this computer:
        /// the user's row and certificates, and the licence status of the database, loaded and refreshed in
        /// the background.
        /// </summary>
        public KomIdentity SignedInIdentity(DataRow user, EmployeeCertificatesDataTable certificates)
        {
            KomIdentity komIdentity = new KomIdentity(DatabaseProvider);
            komIdentity.LoadFromDBRow(user, certificates);
            var licenseStatus = new BridaZa.ElementySystemu.License.Status.LicenseStatus(KKConfig);
            komIdentity.LicenseStatusH = licenseStatus;
            // Called only after the status object is attached to the identity, so the identity
            // already holds the object this refresh updates.
            licenseStatus.UpdateStatusThread();
            return komIdentity;
        }
        /// <summary>
        /// Lighter sign-in that reads only the minimum user columns through GetMinimumDataToLogin,
        /// passing passwordHash as given. It loads no certificates, has no hidden-user check and
        /// starts no licence status. The same empty, missing and duplicate checks as
        /// AuthenticateUser apply.
        /// </summary>
        public KomIdentity AuthenticateForDatabaseUpdate(string username, string passwordHash, string specialRole = null)
        {
            if (username == null || username.Length == 0)
                throw new UnauthorizedAccessException(LanguageDict.GetText("txtASWrongUser"));

            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter { Connection = use.Connection };
                bridazaDataSet.uzytkownicy_minimumDataTable userData = adapter.GetMinimumDataToLogin(username, passwordHash);
                if (userData.Count == 0)
                    throw new UnauthorizedAccessException(LanguageDict.GetText("txtASWrongUserOrPassword"));
                if (userData.Count > 1)
                    throw new System.Exception(LanguageDict.GetText("txtASDBConcurrencyException2"));
                KomIdentity komIdentity = new KomIdentity(DatabaseProvider);
                // The role is set on the row before LoadFromDBRow, in the same order as in
                // AuthenticateUser.
                SetSpecialRole(userData[0], specialRole);
                komIdentity.LoadFromDBRow(userData[0]);
                return komIdentity;
            }
        }

        /// <summary>
        /// Broadcast key sent after a user is saved, so listeners can reload user data.
        /// </summary>
        public const string USER_UPDATE_DATA = "AuthenticationService:UpdateData";
        /// <summary>
        /// Async save through the request-service repository. The employee is looked up by id
        /// first: if found, the state is Updated and the stored record seeds the activity history;
        /// otherwise it is Added. A login already in use returns IsExisted, but only for a new
        /// employee. Data is sent only when IsStatusChanged is set. In that case the update is
        /// broadcast and logged as REGISTER_USER for a new employee, or as mode otherwise. When
        /// nothing is written, Added or Updated is still returned.
        /// </summary>
        public async Task<AuthenticateUserState> CreateOrUpdateUser(EmployeeData? employee, EnumActivity mode = EnumActivity.EDIT_USER)
        {
            AuthenticateUserState result = AuthenticateUserState.Added;
            // One prepared service is reused for every repository call in this save.
            var service = KKConfig.RequestServiceFactory.Prepare();

            // Empty history for a new employee, replaced by one built from the stored record when
            // that record exists.
            ActivityHistory history = new ActivityHistory();
            EmployeeData? data = await service.GetRepository<EmployeeRepository>().GetEmployeeByIdAsync(employee.Id);
            if (data is not null)
            {
                result = AuthenticateUserState.Updated;
                history = new ActivityHistory(data);
            }

            // The name check counts only when the call succeeded and its answer is true, so a
            // failed call does not block the save.
            var existedResult = await service.GetRepository<EmployeeRepository>().ExitingName(employee.Username);
            if (existedResult.IsSuccessStatusCode && existedResult.GetAnswerObject<bool>() && result != AuthenticateUserState.Updated)
                return AuthenticateUserState.IsExisted;

            if (employee is not null && employee.IsStatusChanged)
            {
                // The second argument is passed as null.
                await service.GetRepository<EmployeeRepository>().UpdateEmployeeData(employee, null);
                Broadcaster.Default.NotifyBroadcast(new BroadcastEventArgs(USER_UPDATE_DATA));

                Activity activity = new Activity(DatabaseProvider.DatabaseUseFactory);
                if (result == AuthenticateUserState.Added)
                    activity.LogActivity(EnumActivity.REGISTER_USER, employee.Id, history);
                else
                    activity.LogActivity(mode, employee.Id, history);
            }

            return result;
        }

        /// <summary>
        /// Synchronous save of a typed user row on a single connection. A negative id marks a new
        /// row: any user already counted under the same login returns IsExisted, otherwise the
        /// state is Added. For an existing row, CheckIfExistsLogin gets the login and the row's id,
        /// and a positive result returns IsExisted. An unchanged row is not written but still
        /// returns Added or Updated.
        /// </summary>
        public AuthenticateUserState CreateOrUpdateUser(uzytkownicyRow userRow, EnumActivity mode = EnumActivity.EDIT_USER)
        {
            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                DatabaseReUseFactory reUseFactory = new DatabaseReUseFactory(use);
                Activity activityService = new Activity(reUseFactory);

                AuthenticateUserState result;
                uzytkownicyTableAdapter adapter = new uzytkownicyTableAdapter { Connection = use.Connection };
                if (userRow.id < 0)
                {
                    int? userId = adapter.CountUserByNazwa(userRow.Nazwa);
                    // userId is nullable; a null result compares false with 0, so a missing count
                    // lets the save continue.
                    if (userId > 0) return AuthenticateUserState.IsExisted;
                    result = AuthenticateUserState.Added;
                }
                else
                {
                    int? userId = adapter.CheckIfExistsLogin(userRow.Nazwa, userRow.id);
                    if (userId > 0) return AuthenticateUserState.IsExisted;
                    result = AuthenticateUserState.Updated;
                }
                try
                {
                    if (userRow.RowState != DataRowState.Unchanged)
                    {
                        // Built before adapter.Update, which in ADO.NET accepts the row's changes.
                        // The history is therefore taken while the row still differs from its
                        // stored values.
                        ActivityHistory history = new ActivityHistory(userRow);
                        // If the login changed and the password-change date was not set in the
                        // same edit, the date becomes server UTC time plus
                        // KomIdentity.DaysToExpirePassword. For example, with 30 days and a server
                        // time of noon on day 1, it becomes noon on day 31.
                        if (history.FieldRegisters.Any(x => x.ColumnName == nameof(userRow.Nazwa)))
                        {
                            if (!history.FieldRegisters.Any(x => x.ColumnName == nameof(userRow.DatePwdChange)))
                                userRow.DatePwdChange = DatabaseProvider.GetUTCDateTime().AddDays(KomIdentity.DaysToExpirePassword);
                        }
                        adapter.Update(userRow);
                        Broadcaster.Default.NotifyBroadcast(new BroadcastEventArgs(USER_UPDATE_DATA));
                        if (result == AuthenticateUserState.Added)
                            activityService.LogActivity(EnumActivity.REGISTER_USER, userRow.id, history);
                        else if (mode == EnumActivity.CHANGE_USER_PASS || mode == EnumActivity.CHANGE_USER_PASS_SETTINGS)
                        {
                            // For password changes the Haslo field is dropped from the history, so
                            // the logged activity does not carry that column.
                            IActivityFieldRegister? field = history.FieldRegisters.FirstOrDefault(x => x.ColumnName == nameof(userRow.Haslo));
                            if (field != null) history.FieldRegisters.Remove(field);
                            activityService.LogActivity(mode, userRow.id, history);
                        }
                        else
                        {
                            activityService.LogActivity(mode, userRow.id, history);
                        }
                    }
                }
                catch (DBConcurrencyException ex)
                {
                    // A concurrency conflict is logged and shown in an error box. Error is
                    // returned instead of rethrowing.
                    LogFile.Report(TraceEventType.Error, ex);
                    MessageBox.Show(LanguageDict.GetText("txtASDBConcurrencyException"), LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return AuthenticateUserState.Error;
                }
                return result;
            }
        }
        /// <summary>
        /// specialRole is a comma-separated list, and only an exact SYSTEM_EDITOR entry sets the
        /// row's Role and shows a warning box. Entries are not trimmed, so "a, SYSTEM_EDITOR" does
        /// not match because its second piece starts with a space. A DBNull Role is always turned
        /// into an empty string, so readers of the row never get DBNull there.
        /// </summary>
        private void SetSpecialRole(DataRow row, string specialRole)
        {
            if (!string.IsNullOrWhiteSpace(specialRole))
            {
                var specialRoleList = specialRole.Split(',');
                if (specialRoleList.FirstOrDefault(x => x == "SYSTEM_EDITOR") != null)
                {
                    row["Role"] = "SYSTEM_EDITOR";
                    MessageBox.Show(LanguageDict.GetText("txtLoginAsSystemEditor"),
                                    LanguageDict.GetText("txtLoginTitle"),
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            if (row["Role"] == DBNull.Value)
                row["Role"] = String.Empty;
        }

        /// <summary>
        /// Account-domain SID of the current Windows user, used as the device id in UserAutoLogin
        /// rows. It is null when the user SID has no account domain.
        /// </summary>
        private string GetDeviceSID()
        {
            return WindowsIdentity.GetCurrent().User.AccountDomainSid?.Value;
        }
        /// <summary>
        /// Full SID of the current Windows user; paired with the device SID, it selects this user's
        /// remembered rows.
        /// </summary>
        private string GetUserSID()
        {
            return WindowsIdentity.GetCurrent().User.Value;
        }

        private string PrepareUserPath(string pcName, string pcUsername)
        {
            return pcName + "\\" + pcUsername;
        }

        /// <summary>
        /// The key is the machine config file name without extension. A default pair from
        /// FirstOrDefault means no entry matched, and null is returned.
        /// </summary>
        private string GetGUID()
        {
            string machine = Path.GetFileNameWithoutExtension(KKConfig.Paths.MachineConfigPath);

            var result = GetListGUID().FirstOrDefault(x => x.Key == machine);
            if (result.Equals(default(KeyValuePair<string, string>)))
                return null;
            return result.Value;
        }
        /// <summary>
        /// Rewrites the settings string as key%guid entries joined by ';'. This machine's entry is
        /// replaced in place when listed. Every listed entry, this machine's included, is written
        /// only if a .config file with that key exists in the application data folder. An entry
        /// that was not listed is appended without that check. For example, A%g1;B%g2 with only
        /// B.config present, machine B and new guid g3 becomes B%g3.
        /// </summary>
        private void SetGUID(string guid)
        {
            string machine = Path.GetFileNameWithoutExtension(KKConfig.Paths.MachineConfigPath);
            var xanalizeBuilder = new StringBuilder();
            var listGUID = GetListGUID();
            bool found = false;
            for (int i = 0; i < listGUID.Count; i++)
            {
                if (listGUID[i].Key == machine)
                {
                    listGUID[i] = new KeyValuePair<string, string>(machine, guid);
                    found = true;
                    break;
                }
            }
            foreach (var item in listGUID)
            {
                if (!File.Exists(Path.Combine(KKConfig.Paths.ApplicationDataFolderPath, item.Key + ".config"))) continue;
                if (xanalizeBuilder.Length > 0)
                    xanalizeBuilder.Append(";");
                xanalizeBuilder.Append(item.Key)
                                .Append('%')
                                .Append(item.Value);
            }
            if (!found)
            {
                if (xanalizeBuilder.Length > 0)
                    xanalizeBuilder.Append(";");
                xanalizeBuilder.Append(machine)
                               .Append('%')
                               .Append(guid);
            }
            BridaZa.Properties.Settings.Default.SystemUserPasswordGUID = xanalizeBuilder.ToString();
            BridaZa.Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Parses the settings string into key and GUID pairs and drops pieces that do not split
        /// into exactly two non-empty parts. A value holding one piece with no machine key is first
        /// checked against the database for this Windows user. If a remembered user matches, it is
        /// saved back as machine%guid, so the loop below accepts it as a pair.
        /// </summary>
        private List<KeyValuePair<string, string>> GetListGUID()
        {
            var result = new List<KeyValuePair<string, string>>();
            string[] originals = BridaZa.Properties.Settings.Default.SystemUserPasswordGUID?.Split(';');

            // zabezpieczenie przed wywalaniem programu
            if (originals != null && originals.Length == 1 && originals[0].Split(new[] { '%' }, StringSplitOptions.RemoveEmptyEntries).Length == 1)
            {
                BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable testdata = new BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable();
                using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter testadapter = new BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter { Connection = use.Connection };
                    testadapter.FillByRememberPassword(testdata, originals[0], GetUserSID());
                }
                if (testdata.Rows.Count > 0)
                {
                    string machine = Path.GetFileNameWithoutExtension(KKConfig.Paths.MachineConfigPath);
                    // For example, machine config PC1.config and stored value g1 give PC1%g1; the
                    // rewritten piece also replaces originals[0] for the parse below.
                    originals[0] = machine + "%" + originals[0];
                    BridaZa.Properties.Settings.Default.SystemUserPasswordGUID = originals[0];
                    BridaZa.Properties.Settings.Default.Save();
                }
            }

            if (originals != null)
            {
                foreach (var row in originals)
                {
                    var pet = row.Split(new[] { '%' }, StringSplitOptions.RemoveEmptyEntries);
                    if (pet.Length == 2)
                        result.Add(new KeyValuePair<string, string>(pet[0], pet[1]));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the login remembered for this computer's GUID and the current Windows user. It
        /// returns null when no single row matches or when any error occurs, and errors are only
        /// logged.
        /// </summary>
        public string GetRememberLogin()
        {
            try
            {
                BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable dt = new BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable();
                using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter { Connection = use.Connection };
                    adapter.FillByRememberPassword(dt, GetGUID(), GetUserSID());
                }
                if (dt.Count == 1)
                    return dt[0].Nazwa;
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
            }
            return null;
        }
        #region clear remember user

        /// <summary>
        /// Loads the UserAutoLogin rows for the given device and user SIDs, marks each one deleted
        /// and records its user id and device label in a new history. Nothing is written here: the
        /// caller must pass the table to adapter.Update. FillBySystemId takes the device SID first
        /// and the user SID second.
        /// </summary>
        private bridazaDataSet.UserAutoLoginDataTable FindAndMarkDeleteRememberPasswordDataTable(BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter, string sidUser, string sidPC, out ActivityHistory activityHistory)
        {
            BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = new BridaZa.bridazaDataSet.UserAutoLoginDataTable();
            adapter.FillBySystemId(dt, sidPC, sidUser);
            activityHistory = new ActivityHistory();
            foreach (var item in dt)
            {
                activityHistory.FieldRegisters.Add(new ActivityFieldRegisterValue("UserId", item.UserId.ToString()));
                activityHistory.FieldRegisters.Add(new ActivityFieldRegisterValue("UnrememberUserOnDevice", PrepareUserPath(item.PcName, item.PcUserName)));
                item.Delete();
            }
            return dt;
        }

        /// <summary>
        /// Deletes every remembered login except rows whose user and device SIDs both match the
        /// current Windows account. One activity listing the removed devices is logged, and only if
        /// something was removed. The wait cursor covers the whole operation.
        /// </summary>
        public void ClearRememberPasswordFromAllComputer()
        {
            using (new WaitCursor())
            {
                using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = new BridaZa.bridazaDataSet.UserAutoLoginDataTable();
                    BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };
                    adapter.Fill(dt);
                    ActivityHistory history = new ActivityHistory();
                    foreach (var item in dt)
                    {
                        // Values are read through the indexer as strings; a DBNull cell becomes
                        // null and so never matches a SID.
                        if (item["SystemUserId"] as string == GetUserSID() && item["SystemId"] as string == GetDeviceSID())
                            continue;
                        history.FieldRegisters.Add(new ActivityFieldRegisterValue("UnrememberUserOnDevice", PrepareUserPath(item.PcName, item.PcUserName)));
                        item.Delete();
                    }
                    adapter.Update(dt);
                    if (history.FieldRegisters.Count > 0)
                    {
                        Activity activityService = new Activity(new DatabaseReUseFactory(use));
                        activityService.LogActivity(EnumActivity.CLEAN_REMEMBER_USER_ON_OTHER_COMPUTER, null, history);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the remembered logins of the current Windows user on this device. Any exception
        /// is swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void ClearRememberPasswordOnThisComputer()
        {
            try
            {
                using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };

                    BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = FindAndMarkDeleteRememberPasswordDataTable(adapter, GetUserSID(), GetDeviceSID(), out var history);
                    adapter.Update(dt);
                    if (history.FieldRegisters.Count > 0)
                    {
                        Activity activityService = new Activity(new DatabaseReUseFactory(use));
                        activityService.LogActivity(EnumActivity.CLEAN_REMEMBER_USER_ON_OTHER_COMPUTER, null, history);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Works like ClearRememberPasswordFromAllComputer but only for one user id, and keeps this
        /// device's row for the current Windows user. The history starts with the UserId entry, so
        /// its count is never zero when checked below.
        /// </summary>
        public void ClearRememberPasswordOtherComputer(int idUser)
        {
            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = new BridaZa.bridazaDataSet.UserAutoLoginDataTable();
                BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };
                adapter.FillByUserId(dt, idUser);
                ActivityHistory history = new ActivityHistory();
                history.FieldRegisters.Add(new ActivityFieldRegisterValue("UserId", idUser.ToString()));
                foreach (var item in dt)
                {
                    if (item["SystemUserId"] as string == GetUserSID() && item["SystemId"] as string == GetDeviceSID())
                        continue;
                    history.FieldRegisters.Add(new ActivityFieldRegisterValue("UnrememberUserOnDevice", PrepareUserPath(item.PcName, item.PcUserName)));
                    item.Delete();
                }
                adapter.Update(dt);
                if (history.FieldRegisters.Count > 0)
                {
                    Activity activityService = new Activity(new DatabaseReUseFactory(use));
                    activityService.LogActivity(EnumActivity.CLEAN_REMEMBER_USER_ON_OTHER_COMPUTER, null, history);
                }
            }
        }

        /// <summary>
        /// Counts the user's remembered logins on all devices, this one included.
        /// </summary>
        public int GetCountOfRememberPassword(int userId)
        {
            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = new BridaZa.bridazaDataSet.UserAutoLoginDataTable();
                BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };
                adapter.FillByUserId(dt, userId);
                return dt.Count;
            }
        }
        #endregion
        /// <summary>
        /// Remembers the given login for the current Windows user on this computer. A blank login
        /// is ignored, and a login matching no user or several users throws. Existing rows for this
        /// device and Windows user are marked deleted, and a new GUID is stored in the settings. A
        /// fresh row keyed by that GUID is then added, so one Update both removes the old rows and
        /// inserts the new one.
        /// </summary>
        public void SetRememberPassword(string userLogin)
        {
            if (string.IsNullOrWhiteSpace(userLogin))
                return;

            using (new WaitCursor())
            {
                using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    uzytkownicyDataTable user = new uzytkownicyTableAdapter { Connection = use.Connection }.GetUserByName(userLogin);
                    if (user.Count != 1)
                        throw new Exception("Użytkownik o loginie " + userLogin + " nie występuje w systemie, lub jest jego więcej niż jeden.");

                    BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };
                    BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = FindAndMarkDeleteRememberPasswordDataTable(adapter, GetUserSID(), GetDeviceSID(), out var history);

                    // Must come before the row is built, because the row's Key is read back
                    // through GetGUID.
                    SetGUID(Guid.NewGuid().ToString());
                    BridaZa.Properties.Settings.Default.Save();

                    BridaZa.bridazaDataSet.UserAutoLoginRow newrow = dt.NewUserAutoLoginRow();
                    newrow.PcName = Environment.MachineName;
                    newrow.PcUserName = Environment.UserName;
                    newrow.Key = GetGUID();
                    newrow.SystemId = GetDeviceSID();
                    newrow.SystemUserId = GetUserSID();
                    // Both dates take the same server UTC time.
                    newrow.DateSave = use.Functions.GetUTCDateTime();
                    newrow.DateLastLogged = newrow.DateSave;
                    newrow.UserId = user[0].id;

                    dt.AddUserAutoLoginRow(newrow);
                    adapter.Update(dt);
                    // These entries join the removed-row entries that
                    // FindAndMarkDeleteRememberPasswordDataTable already put in the same history.
                    history.FieldRegisters.Add(new ActivityFieldRegisterValue("UserName", userLogin));
                    history.FieldRegisters.Add(new ActivityFieldRegisterValue("RememberUserOnDevice", PrepareUserPath(newrow.PcName, newrow.PcUserName)));
                    Activity activityService = new Activity(new DatabaseReUseFactory(use));
                    activityService.LogActivity(EnumActivity.DEFINE_REMEMBER_USER, null, history);
                }
            }
        }

        /// <summary>
        /// Signs in the user remembered for this computer's GUID and the current Windows user, and
        /// returns null unless exactly one user matches. With update set, it loads only the minimum
        /// columns and starts no licence status. Otherwise it loads certificates and goes through
        /// SignedInIdentity. After a successful sign-in, the device's last-login data is refreshed.
        /// </summary>
        public KomIdentity AuthenticateUserRemember(bool update = false, string specialRole = null)
        {
            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                KomIdentity komIdentity = null;
                if (update)
                {
                    BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable userData = new BridaZa.bridazaDataSet.uzytkownicy_minimumDataTable();
                    BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter userAdapter = new BridaZa.bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter { Connection = use.Connection };
                    userAdapter.FillByRememberPassword(userData, GetGUID(), GetUserSID());
                    if (userData.Count == 1)
                    {
                        komIdentity = new KomIdentity(DatabaseProvider);
                        SetSpecialRole(userData[0], specialRole);
                        komIdentity.LoadFromDBRow(userData[0]);
                    }
                }
                else
                {
                    uzytkownicyDataTable userData = new uzytkownicyDataTable();
                    EmployeeCertificatesDataTable certificate = new EmployeeCertificatesDataTable();
                    uzytkownicyTableAdapter userAdapter = new uzytkownicyTableAdapter { Connection = use.Connection };
                    userAdapter.FillByRememberPassword(userData, GetGUID(), GetUserSID());
                    EmployeeCertificatesTableAdapter certificatesAdapter = new EmployeeCertificatesTableAdapter();
                    certificatesAdapter.Connection = use.Connection;
                    // Certificates are loaded only when exactly one user matched.
                    if (userData.Count == 1)
                        certificatesAdapter.FillByEmployeeId(certificate, userData[0].id);

                    if (userData.Count == 1)
                    {
                        SetSpecialRole(userData[0], specialRole);
                        komIdentity = SignedInIdentity(userData[0], certificate);
                    }
                }
                if (komIdentity != null)
                    UpdateLastLoggedData();
                return komIdentity;
            }
        }
        /// <summary>
        /// Stamps every remembered row for this device and Windows user with the current machine
        /// name, Windows user name and server UTC time. Device labels built later from these rows
        /// therefore use the current names.
        /// </summary>
        private void UpdateLastLoggedData()
        {
            using (IDatabaseUse use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                BridaZa.bridazaDataSet.UserAutoLoginDataTable dt = new BridaZa.bridazaDataSet.UserAutoLoginDataTable();
                BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter adapter = new BridaZa.bridazaDataSetTableAdapters.UserAutoLoginTableAdapter { Connection = use.Connection };
                adapter.FillBySystemId(dt, GetDeviceSID(), GetUserSID());
                foreach (var item in dt)
                {
                    item.PcName = Environment.MachineName;
                    item.PcUserName = Environment.UserName;
                    item.DateLastLogged = use.Functions.GetUTCDateTime();
                }
                adapter.Update(dt);
            }
        }
    }
}
