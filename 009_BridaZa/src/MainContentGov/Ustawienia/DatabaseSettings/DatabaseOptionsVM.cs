/*
 * Holds the editable database connection settings for a settings screen and moves them between the
 * stored connection config, the machine config file and connection checks. Values come in through
 * LoadFrom or LoadFromMachineConfig and are trimmed and checked by ValidateFieldsFill. Saving
 * follows a fixed order: LoadOrRegenerateMachineConfigBeforeSave loads or regenerates the machine
 * config into _machineConfigForSave, then SaveDataToMC or SaveDataToMCAndPrepareConfig copies the
 * fields and password into it, then SaveMachineConfig writes it. The static
 * CheckConnection_CreateDBIfNeeded can test a config prepared this way before anything is written.
 * Most methods return an error message on failure and null on success.
 */
using System;
using System.Data.SqlClient;
using System.Security;
using System.Windows;
using System.Windows.Input;
using DalbeBex.Common;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Connection;
using BridaZa.Database.Functions;
using BridaZa.Database.Update;
using BridaZa.ElementySystemu.Database;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using Prism.Mvvm;

namespace BridaZa.MainContentGov.Ustawienia.DatabaseSettings
{
	public class DatabaseOptionsVM : BindableBase
	{
		#region Props

		private const int _minimumTimeout = 5;
		/// <summary>
		/// Set once the backslash warning for the Ldb file name has been returned. Any change to
		/// AttachDbFilenameLdb clears it, so the warning appears once per value and a repeated
		/// ValidateFieldsFill with the same name passes.
		/// </summary>
		private bool _wasBackslashErrorInLdbFilename;

		public ConfigPaths Paths { get; }

		public bool LocalDB
		{
			get { return _localDB; }
			set
			{
				if (_localDB == value) return;
				SetProperty(ref _localDB, value);
			}
		}
		private bool _localDB = true;

		public string ServerLdb
		{
			get { return _serverLdb; }
			set
			{
				if (string.Equals(_serverLdb, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _serverLdb, value);
			}
		}
		private string _serverLdb = "(localdb)\\v11.0";

		public string AttachDbFilenameLdb
		{
			get { return _attachDbFilenameLdb; }
			set
			{
				if (string.Equals(_attachDbFilenameLdb, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _attachDbFilenameLdb, value, () => { _wasBackslashErrorInLdbFilename = false; });
			}
		}
		/// <summary>
		/// The {ProgramData} token stays in the stored value and is expanded only on request, by
		/// GetLocalDBFilename.
		/// </summary>
		private string _attachDbFilenameLdb = @"{ProgramData}\bridaza.mdf";

		public string ServerRdb
		{
			get { return _serverRdb; }
			set
			{
				if (string.Equals(_serverRdb, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _serverRdb, value);
			}
		}
		private string _serverRdb;

		public string DatabaseRdb
		{
			get { return _databaseRdb; }
			set
			{
				if (string.Equals(_databaseRdb, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _databaseRdb, value);
			}
		}
		private string _databaseRdb;

		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set
			{
				if (_integratedSecurity == value) return;
				SetProperty(ref _integratedSecurity, value);
			}
		}
		private bool _integratedSecurity;

		public string UserRdb
		{
			get { return _userRdb; }
			set
			{
				if (string.Equals(_userRdb, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _userRdb, value);
			}
		}
		private string _userRdb;

		/// <summary>
		/// Reached only through GetPassword and SetPassword. SaveTo does not read it: the password
		/// written to the machine config is the string argument passed to SaveTo.
		/// </summary>
		private SecureString Password
		{
			get { return _password; }
			set
			{
				if (Equals(_password, value)) return;
				_password = value;
				OnPropertyChanged(nameof(Password));
			}
		}
		private SecureString _password;

		public int ConnectTimeout
		{
			get { return _connectTimeout; }
			set
			{
				if (_connectTimeout == value) return;
				// Values below the minimum are raised to it rather than rejected, so setting 2
				// stores 5. The callback then copies the value into ConnectTimeoutStr, whose
				// setter parses it back and stops at the equality check because ConnectTimeout
				// already holds it.
				if (value < _minimumTimeout) value = _minimumTimeout;
				SetProperty(ref _connectTimeout, value, () =>
				{
					ConnectTimeoutStr = value.ToString();
				});
			}
		}
		private int _connectTimeout = 30;

		public string ConnectTimeoutStr
		{
			get { return _connectTimeoutStr; }
			set
			{
				if (string.Equals(_connectTimeoutStr, value, StringComparison.Ordinal))
					return;
				// The text is stored before the check runs, because ValidateConnectTimeoutStr
				// reads the property. Invalid text such as "abc" or "3" stays in ConnectTimeoutStr
				// while ConnectTimeout keeps its last valid value, and the thrown message names
				// the minimum.
				SetProperty(ref _connectTimeoutStr, value, () =>
				{
					if (ValidateConnectTimeoutStr())
						ConnectTimeout = int.Parse(value);	//Nie zmienia od razu ConnectTimeout, ale stworzy zdarzenie, które to zrobi
					else
						throw new Exception(LanguageDict.GetText("txtSettingsDBValidateTimeout", _minimumTimeout.ToString()));
				});
			}
		}
		private string _connectTimeoutStr = "30";

		public ICommand TestConnectionCommand
		{
			get { return _testConnectionCommand; }
			set
			{
				if (Equals(_testConnectionCommand, value)) return;
				_testConnectionCommand = value;
				OnPropertyChanged(nameof(TestConnectionCommand));
			}
		}
		private ICommand _testConnectionCommand;

		/// <summary>
		/// Dodatkowy podgląd na plik MachineConfig (config.xml). Istnieje po to, by zapis mógł być odłożony w czasie między Try a Catch
		/// Używane w metodzie:
		/// - <see cref="DatabaseOptionsVM.LoadOrRegenerateMachineConfigBeforeSave"/>
		/// - <see cref="DatabaseOptionsVM.SaveMachineConfig"/>
		/// </summary>
		public IMachineConfig MachineConfigForSave => _machineConfigForSave;
		/// <summary>
		/// Null until LoadOrRegenerateMachineConfigBeforeSave succeeds, and reset to null at the
		/// start of each call to it, so a failed reload also blocks SaveDataToMC and
		/// SaveMachineConfig.
		/// </summary>
		private MachineConfig _machineConfigForSave;

		/// <summary>
		/// Tells SaveMachineConfig that the current fields were copied into _machineConfigForSave.
		/// It is cleared on each successful reload and set only by SaveDataToMC.
		/// </summary>
		private bool _dataSavedToMC;

		#endregion

		#region Constructors

		public DatabaseOptionsVM(ConfigPaths paths, BridaZa.Stuff.Services.Configs.IConnectionConfigElement connectionConfig)
		{
			this.Paths = paths;
			// Any exception from loading is swallowed. Because LoadFrom assigns fields in order,
			// the fields after the failing one keep their defaults.
			try { this.LoadFrom(connectionConfig); }
			catch { }
		}

		#endregion

		#region Other Methods

		public string GetLocalDBFilename()
		{
			// Expansion happens on each call, so the property itself keeps its tokens.
			return Paths.ExpandSpecialVariables(AttachDbFilenameLdb);
		}

		public void LoadFrom(BridaZa.Stuff.Services.Configs.IConnectionConfigElement cce)
		{
			// A null element leaves every field unchanged.
			if (cce == null) return;

			LocalDB = cce.LocalDB;
			ServerLdb = cce.ServerLdb;
			AttachDbFilenameLdb = cce.AttachDbFilenameLdb;

			ServerRdb = cce.ServerRdb;
			DatabaseRdb = cce.DatabaseRdb;
			IntegratedSecurity = cce.IntegratedSecurity;
			UserRdb = cce.UserRdb;

			// Goes through the clamping setter, so a stored timeout below the minimum loads as the
			// minimum, and ConnectTimeoutStr follows it.
			ConnectTimeout = cce.ConnectTimeout;
		}

		public void SaveTo(IEditableMachineConfig mc, string password)
		{
			mc.ConnectionConfiguration.LocalDB = this.LocalDB;
			mc.ConnectionConfiguration.ServerLdb = this.ServerLdb;
			mc.ConnectionConfiguration.AttachDbFilenameLdb = this.AttachDbFilenameLdb;

			mc.ConnectionConfiguration.ServerRdb = this.ServerRdb;
			mc.ConnectionConfiguration.DatabaseRdb = this.DatabaseRdb;
			mc.ConnectionConfiguration.IntegratedSecurity = this.IntegratedSecurity;
			mc.ConnectionConfiguration.UserRdb = this.UserRdb;

			mc.ConnectionConfiguration.ConnectTimeout = this.ConnectTimeout;

			// The password goes into the protected section, separate from the other connection
			// fields.
			mc.ProtectedConfiguration.PasswordRdb = password;
		}


		#region ConnectionTimeout

		private bool ValidateConnectTimeoutStr()
		{
			// Checks the text, not ConnectTimeout, so it catches input the ConnectTimeoutStr
			// setter rejected. For example, "30" passes, while "4" and "" fail.
			if (!int.TryParse(ConnectTimeoutStr, out var connectTimeoutInSqlConnection)) return false;
			if (connectTimeoutInSqlConnection < _minimumTimeout) return false;
			return true;
		}

		#endregion

		#region Get/Set Password

		internal string GetPassword()
		{
			if (Password != null)
				return WPFCommonFunctions.convertSecureStringToString(Password);
			return null;
		}

		internal void SetPassword(string password)
		{
			// Each call replaces the old SecureString with a fresh one. A null argument makes the
			// loop throw.
			Password = new SecureString();
			foreach (var c in password)
				Password.AppendChar(c);
		}

		#endregion

		#endregion

		#region LoadFromMachineConfigToPasswordAndVMs

		/// <summary>
		/// Load configuration from MachineConfig to Password and this object
		/// </summary>
		/// <returns>null || error message</returns>
		public string LoadFromMachineConfig()
		{
			try
			{
				// Any failure becomes the returned message. This includes a null stored password
				// in SetPassword, which fails only after LoadFrom has already replaced the fields.
				var machineConfig = new MachineConfig(Paths);
				machineConfig.Load(true);
				LoadFrom(machineConfig.ConnectionConfiguration);
				SetPassword(machineConfig.ProtectedConfiguration.PasswordRdb);
			}
			catch (Exception exc)
			{
				return "Wystąpił błąd podczas wczytywania pliku konfiguracji.\n\nError:" + exc.Message;
			}
			return null;
		}

		#endregion

		#region LoadOrRegenerateMachineConfigBeforeSave(), SaveDataToMC?(), SaveMachineConfig()

		/// <summary>
		/// Ustawia również <see cref="MachineConfigForSave"/>
		/// </summary>
		public string LoadOrRegenerateMachineConfigBeforeSave()
		{
			// Cleared first, so any failure return below leaves no stale config for the later save
			// steps.
			this._machineConfigForSave = null;
			var mc = new MachineConfig(Paths);
			try
			{
				//Wczytaj plik MachineConfig, by zamienić w nowy model
				// Jeśli jakość będzie błędna, zostanie wygenerowany
				mc.Load(true);
			}
			catch (AdminRightsRequireException exc)
			{
				// Missing admin rights end the method with a message. Only other load failures
				// fall through to regeneration.
				return LanguageDict.GetText("txtMBMachineConfingAdminRights", exc.Message);
			}
			catch
			{
				// Any other load failure regenerates an empty config and loads it, so saving can
				// continue from defaults.
				try
				{
					//Jak wystąpił problem, wygeneruj plik
					mc.SaveEmptyAndLoad();
				}
				catch (Exception excSave)
				{
					return "Wystąpił błąd podczas zapisu pliku konfiguracyjnego:\n" + mc.Paths.MachineConfigPath +
						"\n\nSprawdź uprawnienia do pliku.\n\nError: " + excSave.Message;
				}
			}
			this._machineConfigForSave = mc;
			this._dataSavedToMC = false;

			return null;
		}

		public void SaveDataToMC(string password)
		{
			if (_machineConfigForSave == null) throw new Exception("MachineConfigForSave nie został wczytany. Użyj metody LoadOrRegenerateMachineConfigBeforeSave");

			// Changes only the in-memory config. The file is untouched until SaveMachineConfig.
			SaveTo(_machineConfigForSave, password);
			_dataSavedToMC = true;
		}

		public BridaZaConfig SaveDataToMCAndPrepareConfig(string password)
		{
			SaveDataToMC(password);
			// Builds a config from the machine config that has not been written yet. This lets the
			// new settings be tested, for example by CheckConnection_CreateDBIfNeeded, before
			// SaveMachineConfig commits them.
			return new BridaZaConfig(MachineConfigForSave, new KKConnectionServerFinder(MachineConfigForSave.ConnectionConfig));
		}

		public string SaveMachineConfig()
		{
			if (_machineConfigForSave == null) throw new Exception("MachineConfigForSave nie został wczytany. Użyj metody LoadOrRegenerateMachineConfigBeforeSave");
			// Enforces the call order: reload, copy the data, then write.
			if (!_dataSavedToMC) throw new Exception("Dane nie zostały zapisane doMachineConfigForSave. Użyj metody SaveDataToMC lub SaveDataToMCAndPrepareConfig");

			try
			{
				_machineConfigForSave.Save();
			}
			catch (Exception exc)
			{
				return "Wystąpił błąd podczas zapisu pliku konfiguracyjnego:\n" + _machineConfigForSave.Paths.MachineConfigPath + "\n\nSprawdź uprawnienia do zapisu pliku.\n\nError: " + exc.Message;
			}
			return null;
		}

		#endregion

		#region ValidateFieldsFill()

		public string ValidateFieldsFill()
		{
			// Trimming goes through the setters, so bound fields update. A file name that differed
			// only by whitespace counts as a change, which also clears the backslash flag.
			this.ServerLdb = this.ServerLdb?.Trim();
			this.AttachDbFilenameLdb = this.AttachDbFilenameLdb?.Trim();
			this.ServerRdb = this.ServerRdb?.Trim();
			this.DatabaseRdb = this.DatabaseRdb?.Trim();
			this.UserRdb = this.UserRdb?.Trim();

			// Checks run in order and the first failure's message is returned. The timeout is
			// checked in both modes.
			if (!ValidateConnectTimeoutStr())
				return LanguageDict.GetText("txtSettingsDBValidateTimeout", _minimumTimeout.ToString());

			if (LocalDB)
			{
				if (string.IsNullOrEmpty(ServerLdb))
					return LanguageDict.GetText("txtSettingsDBValidateLDBName");

				if (string.IsNullOrEmpty(AttachDbFilenameLdb))
					return LanguageDict.GetText("txtSettingsDBValidateLDBFileName");

				// Reading the last character is safe here because an empty name has already
				// returned. A name such as C:\data\\x.mdf or C:\data\ triggers the warning only on
				// the first attempt.
				if (AttachDbFilenameLdb.Contains(@"\\") || AttachDbFilenameLdb[^1] == '\\')
					if (!_wasBackslashErrorInLdbFilename)
					{
						_wasBackslashErrorInLdbFilename = true;
						return LanguageDict.GetText("txtSettingsDBValidateLDBFileName2Backslash");
					}
			}
			else
			{
				// In this mode only the database name is required; the Rdb server and user may
				// stay empty.
				if (string.IsNullOrEmpty(DatabaseRdb))
					return LanguageDict.GetText("txtSettingsDBValidateDBName");
			}
			return null;
		}

		#endregion


		#region CheckConnection_CreateDBIfNeeded()

		public static string RunFindServer(KKConnectionServerFinder finder)
		{
			using (new WaitCursor())
			{
				// A search runs only for connections by server id. Otherwise the method returns
				// null.
				if (finder.IsConnectionByServerId)
				{
					try
					{
						finder.FindServer();
					}
					catch (Exception exc)
					{
						return "Błąd podczas wyszukiwania serwera {" + finder.ServerId + "}.\n\n" + exc.Message;
					}
					// A search that ends without error but finds no server still counts as a
					// failure.
					if (finder.ServerNotFound)
						return "Serwer {" + finder.ServerId + "} nie został znaleziony.";
				}
			}
			return null;
		}

		/// <summary>
		/// Sprawdza połączenie z bazą i to czy można nawiązać połączenie.
		/// </summary>
		/// <param name="kkConfig"></param>
		/// <param name="createNewIfNotExists"></param>
		/// <returns>Błąd gdy null</returns>
		public static string CheckConnection_CreateDBIfNeeded(BridaZaConfig kkConfig, bool createNewIfNotExists, Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> showMessage)
		{
			{ //Jeśli baza nieprawidłowa, spróbuj ponownie wyszukać serwer
				// The server lookup runs first, so a failed search returns before any connection
				// is tried.
				var res = RunFindServer(kkConfig.ConnectionServerFinder);
				if (res != null) return res;
			}

			using (new WaitCursor())
			{
				var checker = new ConnectionChecker(kkConfig.ConnectionStringFactory);
				// The server is checked before the database so the two failures get separate
				// messages. The database may not exist yet at this point.
				if (!checker.CheckConnectionToServer())
					return LanguageDict.GetText("txtDBCantConnectToServer", checker.ErrorMessage);

				if (createNewIfNotExists)
				{
					//Utworzy bazę, jeśli takiej nie ma
					var functionsWDB = new DatabaseFunctionsWDB(kkConfig.ConnectionStringFactory);
					// The database is created only when the caller asks for it and it is missing.
					// A creation error message ends the check.
					bool databaseNotExists = !functionsWDB.DBExist();
					if (databaseNotExists)
					{
						string res = LegacyDatabase.CreateDB_KP979_ShowException(kkConfig);
						if (res != null)
							return res;
					}
				}

				// -[=Użytkownicy=]-
				if (kkConfig.DatabaseFacade.FunctionsWDB.IsMultiUserMode() == false)
				{
					showMessage?.Invoke("Baza danych jest obecnie w trybie jednego połączenia (SINGLE_USER).\n\nByć może na innym stanowisku przeprowadzana jest aktualizacja bazy danych, lub operacja aktualizacji została nieoczekiwanie przerwana.\n\nNastąpi teraz próba przywrócenia trybu domyślnego (MULTI_USER).", "Uwaga", MessageBoxButton.OK, MessageBoxImage.Warning);
					// The warning is shown first through showMessage, which may be null. Then the
					// connection pools are cleared and a new connection from DatabaseUseFactory
					// sets MULTI_USER.
					SqlConnection.ClearAllPools();
					try
					{
						using (var db = kkConfig.DatabaseFacade.DatabaseUseFactory.Use().Advanced)
						{
							DatabaseRawFunctions.SetUserAccessMode(db.Connection, DatabaseRawFunctions.UserAccessMode.MULTI_USER);
						}
					}
					catch (Exception exc)
					{
						return "Próba przywrócenia trybu domyślnego nie powiodła się.\n\nError: " + exc.Message;
					}
				}

				// The database connection is tested after creation and after the access-mode
				// repair, so the test sees the result of both.
				if (!checker.CheckConnectionToDatabase())
					return LanguageDict.GetText("txtDBCantConnectToDatabase", checker.ErrorMessage);

				// Permissions are checked before the read-only state; each failure ends the check
				// with its own message.
				if (!kkConfig.DatabaseFacade.ComplexFunctions.HasUserPermissions())
				{
					string login = kkConfig.DatabaseFacade.ComplexFunctions.GetCurrentServerLogin();
					return "Użytkownik bazy danych '" + login + "' nie posiada odpowiednich praw do odczytu i zapisu w bazie.\nNadaj odpowiednie role użytkownikowi (np. db_owner)";
				}

				if (kkConfig.DatabaseFacade.ComplexFunctions.IsDatabaseReadOnly())
					return "Baza danych jest w trybie do odczytu.\n\n(jest READ_ONLY a powinno być READ_WRITE)";

				try
				{
					var updateChecker = new UpdateChecker(kkConfig.DatabaseFacade.ComplexFunctions);
					// When a reaction is needed, the check fails only if CanUpdate is also false.
					// The CanUpdateQuestion text goes into the message.
					bool reaction = updateChecker.NeedReaction();
					if (reaction)
					{
						bool transactionOperationPossible = updateChecker.CanUpdate();
						if (!transactionOperationPossible)
							return $"Nieprawidłowa baza lub nieprawidłowa wersja bazy ({updateChecker.CanUpdateQuestion()})";
					}
				}
				catch (Exception exc)
				{
					return "Komunikacja z bazą danych zakończona niepowodzeniem.\n\nError: " + exc.Message;
				}

				// Null means every step passed.
				return null;
			}
		}

		#endregion
	}
}
