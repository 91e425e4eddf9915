/*
 * Wraps SQL Server access for the application behind a lazily created singleton. It hands out one
 * connection through a ThreadConnection built from the configured connection string, and keeps a
 * second connection with no database in _connectionWDB for server-level queries. Several query
 * methods get a connection from GetConnection, run their command and release it through
 * CloseConnection in a finally block. On a SqlException, three methods (GetConnectedUsers,
 * UpdateUserPassword and UpdateUserPrivileges) log it, show a message box and end the process with
 * exit code -1, while the others return a fallback value. CreateDB creates the database on the
 * server, then runs the schema update and writes an initial archive log row.
 */
namespace BridaZa.ElementySystemu.Database
{
	using BridaZa.Authentication.Activities;
	using BridaZa.Authentication.DataSets;
	using BridaZa.Authentication.DataSetsTableAdapters;
	using BridaZa.Database.Connection;
	using BridaZa.Database.Functions;
	using BridaZa.Database.Query;
	using BridaZa.ElementySystemu.Authorization;
	using BridaZa.bridazaDataSetTableAdapters;
	using BridaZa.Properties.Config;
	using BridaZa.Properties.Config.Elements;
	using BridaZa.Stuff.Providers.Database;
	using BridaZa.Stuff.Services.Activity;
	using DalbeBex.Diagnostic;
	using DalbeBex.Resources.Lang;
	using BridaZa.Stuff.Version;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using System.Text;
	using System.Threading;


	/// <summary>
	/// A class to handle all database access required from application.
	/// </summary>
	public class Database: DalbeBex.Database.IDatabase, IConnectionProvider, IConnectionParameters
	{
		/// <summary>
		/// While scripts is running sometimes is neccessary to get specified connection to the sqlServerInstance. 
		/// This connection hasn't got database specified. This field hold this connection.
		/// </summary>
		private SqlConnection _connectionWDB = null;

		private IDatabaseFunctions _databaseFunctions = null;
		/// <summary>
		/// Created on first read and passed this instance, so the helper reaches the database
		/// through this object's connections.
		/// </summary>
		public IDatabaseFunctions DatabaseFunctions
		{
			get
			{
				if (_databaseFunctions == null)
				{
					_databaseFunctions = new DatabaseFunctions(this);
				}

				return _databaseFunctions;
			}
		}

		/// <summary>
		/// Whether DBCC TRACEON (272) has already been executed.
		/// </summary>
		private static bool DBCC_TRACEON_Executed = false;

		/// <summary>
		/// Stays null until GetConnection builds it from the BridaZaConnection connection string,
		/// or until ResetThreadConnection is given a string.
		/// </summary>
		private ThreadConnection _threadConnection = null;

		public List<string> GetConnectedUsers(string uid = null)
		{
			try
			{
				StringBuilder sb = new StringBuilder().Append(@"select distinct user_name as user_name from sesja  where waznosc >= GETUTCDATE() ");
				// The is_activity filter is added only on database version 34 or later.
				if (DatabaseFunctions.GetDatabaseVersion() >= 34)
				{
					sb.Append(" and is_activity = 1 ");
				}

				if (!string.IsNullOrEmpty(uid))
				{
					// Each earlier fragment ends with a space, so this clause joins without one of
					// its own.
					sb.Append(@"and uid != @uid");
				}

				SqlCommand cmd = new SqlCommand(sb.ToString(), GetConnection());
				if (!string.IsNullOrEmpty(uid))
				{
					cmd.Parameters.AddWithValue("@uid", uid);
				}

				SqlDataReader result = cmd.ExecuteReader();
				// With no rows the method skips this block and returns the empty list at the end.
				if (result.HasRows)
				{
					DataTable dt = new DataTable();
					dt.Load(result);

					return dt.Rows.Cast<DataRow>().Select(dr =>
					(string)dr["user_name"]).ToList<string>();
				}
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				System.Windows.MessageBox.Show(TextDict.Get_DONT_USE_THIS_FUNCTION2("txtDBErrorCont", new string[] { ex.Message }, false),
					TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtDBErrorHead"), MessageBoxButton.OK, MessageBoxImage.Hand);
				Environment.Exit(-1);
			}
			finally
			{
				CloseConnection();
			}

			return new List<string>();
		}

		/// <summary>
		/// For LocalDB the name comes from the live connection, which GetConnection opens if
		/// needed; otherwise the configured DatabaseRdb is returned without touching the server.
		/// </summary>
		public string GetDatabaseName()
		{
			IConnectionConfigElement dbc = KKConfig.ConnectionConfig;
			if (dbc.LocalDB)
			{
				return Connection.Database;
			}
			else
			{
				return dbc.DatabaseRdb;
			}
		}

		/// <summary>
		/// The explicit interface member forwards to the static method, so callers can use it with
		/// or without an instance.
		/// </summary>
		DateTime IConnectionProvider.GetUTCDateTime() { return GetUTCDateTime(); }
		/// <summary>
		/// Reads the server clock over a fresh connection with no database, which the using block
		/// disposes. SqlClient returns the value as Unspecified, so it is marked Utc. On a
		/// SqlException the local UtcNow is returned instead.
		/// </summary>
		public static DateTime GetUTCDateTime()
		{
			try
			{
				using (DatabaseConnection uplink = new DatabaseConnection(Properties.Config.GlobalConfig.Current.ConnectionStringFactory, ConnectionStringType.NoDbConnection))
				{
					SqlCommand cmd = new SqlCommand("SELECT GETUTCDATE()", uplink.GetConnection());
					return DateTime.SpecifyKind((DateTime)cmd.ExecuteScalar(), DateTimeKind.Utc);
				}
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				return DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Loads the user row by id over the singleton's connection, stores a new password hash,
		/// the name and the change date, then saves the row and logs a UserModify activity.
		/// </summary>
		public void UpdateUserPassword(int userId, string user, string password)
		{
			try
			{
				uzytkownicyDataTable ud = new uzytkownicyDataTable();
				uzytkownicyTableAdapter udTableAdapter = new uzytkownicyTableAdapter { Connection = Instance.GetConnection() };
				udTableAdapter.FillById(ud, userId);

				// An unknown id shows a message and returns; the finally block still closes the
				// connection.
				if (ud.Count == 0)
				{
					MessageBox.Show("Nie można ustawić uprawnień dla nieistniejącego użytkownika", Application.Current.MainWindow.Title);
					return;
				}

				// The hash takes the user name as well as the password, and the same name is
				// written to Nazwa in this update.
				ud[0].Haslo = KomIdentity.PreparePasswordHash(user, password);
				ud[0].Nazwa = user;
				// The date comes from the server clock, or from the local UTC clock if that query
				// fails.
				ud[0].DatePwdChange = Database.GetUTCDateTime();
				// The ActivityHistory is built from the edited row before Update writes it.
				ActivityHistory ah = new ActivityHistory(ud[0]);
				udTableAdapter.Update(ud[0]);
				Activity activity = new Activity();
				activity.LogActivity(EnumActivity.UserModify, userId, ah);
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				MessageBox.Show(TextDict.Get_DONT_USE_THIS_FUNCTION2("txtDBErrorCont", new string[] { ex.Message }, false),
					TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtDBErrorHead"), MessageBoxButton.OK, MessageBoxImage.Hand);
				Environment.Exit(-1);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Uses the same load, edit, save and log flow as UpdateUserPassword, but changes Nazwa and
		/// Role and leaves the password hash as it is.
		/// </summary>
		public void UpdateUserPrivileges(int userId, string user, string privileges)
		{
			try
			{
				uzytkownicyDataTable ud = new uzytkownicyDataTable();
				uzytkownicyTableAdapter udTableAdapter = new uzytkownicyTableAdapter { Connection = Instance.GetConnection() };
				udTableAdapter.FillById(ud, userId);

				if (ud.Count == 0)
				{
					MessageBox.Show("Nie można ustawić uprawnień dla nieistniejącego użytkownika", Application.Current.MainWindow.Title);
					return;
				}

				ud[0].Nazwa = user;
				ud[0].Role = privileges;
				ActivityHistory ah = new ActivityHistory(ud[0]);
				udTableAdapter.Update(ud[0]);
				Activity activity = new Activity();
				activity.LogActivity(EnumActivity.UserModify, userId, ah);
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				MessageBox.Show(TextDict.Get_DONT_USE_THIS_FUNCTION2("txtDBError", new string[] { ex.Message }, false),
					TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtDBErrorHead"), MessageBoxButton.OK, MessageBoxImage.Hand);
				Environment.Exit(-1);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Returns true when any user row exists, hidden ones included. If every user is hidden, it
		/// also shows the invalid-database warning but still returns true.
		/// </summary>
		public bool OneUserExists()
		{
			uzytkownicy_minimumTableAdapter ua = new uzytkownicy_minimumTableAdapter { Connection = GetConnection() };
			if ((int)ua.UserCountWithHidden() > 0)
			{
				if ((int)ua.UserCountWithoutHidden() == 0)
				{
				    MessageBox.Show(TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtUserInvalidDB"), "BridaZa", MessageBoxButton.OK, MessageBoxImage.Hand);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Maps user_access_desc to true for MULTI_USER and false for SINGLE_USER. Any other value,
		/// or a database that is not listed, gives null. Exceptions are not caught; the server
		/// connection is closed in any case.
		/// </summary>
		public bool? IsMultiUserMode()
		{
			try
			{
				SqlConnection connWDB = GetConnectionWDB();
				string dbName = KKConfig.ConnectionStringFactory.ConnectionProperties.DatabaseName;
				SqlCommand cmd = new SqlCommand("SELECT name, user_access_desc FROM sys.databases WHERE name = @dbname", connWDB);
				cmd.Parameters.AddWithValue("@dbname", dbName);
				SqlDataReader r = cmd.ExecuteReader();
				if (r.Read())
				{
					string result = r.GetFieldValue<string>(1);
					if (string.Equals(result, "MULTI_USER", StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
					else if (string.Equals(result, "SINGLE_USER", StringComparison.OrdinalIgnoreCase))
					{
						return false;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			finally
			{
				CloseConnectionWDB();
			}
		}

		/// <summary>
		/// Reads every column of uzytkownicy and finds the Role and Hidden columns by name through
		/// the schema table, ignoring case. It returns true at the first row whose role contains
		/// ADMINISTRATOR and which is not hidden. For example, a row with Role "Administrator" and
		/// Hidden false gives true. Without a Role column the result is false.
		/// </summary>
		internal bool HasAdminUser()
		{
			try
			{
				SqlCommand cmd = new SqlCommand(@" SELECT * FROM [dbo].[uzytkownicy]", GetConnection());
				SqlDataReader sdr = cmd.ExecuteReader();

				if (sdr.HasRows)
				{
					var schemaTable = sdr.GetSchemaTable();
					var findIndex1 = schemaTable.Rows.Cast<DataRow>()
										.Where(z => z["ColumnName"].ToString().ToUpper().Equals("ROLE"))
										.Select(k => k["ColumnOrdinal"])
										.ToList();

					bool roleCol = findIndex1.Count() > 0;
					var findIndex2 = schemaTable.Rows.Cast<DataRow>()
																.Where(z => z["ColumnName"].ToString().ToUpper().Equals("HIDDEN"))
																.Select(k => k["ColumnOrdinal"])
																.ToList();

					bool hiddenCol = findIndex2.Count() > 0;

					while (sdr.Read())
					{
						if (roleCol)
						{
							int index0 = (int)findIndex1[0];
							if ((sdr.GetString(index0)).ToUpper().IndexOf("ADMINISTRATOR") >= 0)
							{
								if (hiddenCol)
								{
									int index1 = (int)findIndex2[0];
									// Rows whose Hidden value is true or NULL are skipped; only an
									// explicit false counts.
									if (!sdr.GetSqlBoolean(index1).IsFalse)
									{
										continue;
									}
									return true;
								}
								else
								{
									// Without a Hidden column, any administrator row is enough.
									return true;
								}
							}
						}
					}
				}
			}
			catch (SqlException ex)
			{
				// Unlike the update methods, this one shows the raw server message and returns
				// false instead of ending the process.
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
			finally
			{
				CloseConnection();
			}

			return false;
		}

		/// <summary>
		/// Each read goes through GetConnection, so it also opens the connection if it is closed.
		/// </summary>
		public SqlConnection Connection
		{
			get { return GetConnection(); }
		}

		/// <summary>
		/// Always null, so commands built from this provider run outside any transaction.
		/// </summary>
		public SqlTransaction Transaction { get { return null; } }

		/// <summary>
		/// Clears the current ThreadConnection before replacing it. A null argument leaves the
		/// field null, so the next GetConnection rebuilds it from configuration.
		/// </summary>
		public void ResetThreadConnection(string connectionString = null)
		{
			if (_threadConnection != null)
			{
				_threadConnection.Clear();
			}

			_threadConnection = connectionString == null ? null :
				new ThreadConnection(connectionString);
		}
		
		/// <summary>
		/// Builds the ThreadConnection on first use and opens the connection returned for the
		/// thread when it is Closed. It runs the DBCC TRACEON command once per process; the -1
		/// argument sets the trace flag globally.
		/// </summary>
		public SqlConnection GetConnection()
		{
			if (_threadConnection == null)
			{
				ResetThreadConnection(KKConfig.ConnectionStringFactory.GetConnectionString(ConnectionStringType.BridaZaConnection));
			}

			var connectionForThread = _threadConnection.GetConnectionForThread();
			// Only the Closed state triggers Open; a connection in any other state is returned as
			// it is.
			if (connectionForThread.State == ConnectionState.Closed)
			{
				connectionForThread.Open();
			}

			if (!DBCC_TRACEON_Executed)
			{
				// The static flag is set before the command runs, so it is shared by all instances
				// and the command is not retried if it throws.
				DBCC_TRACEON_Executed = true;
				new SqlCommand("DBCC TRACEON (272, -1)", connectionForThread).ExecuteNonQuery();
			}

			return connectionForThread;
		}

		/// <summary>
		/// Makes a connection to sqlServerInstance (no specified database), only if the connection hasn't been made yet.
		/// </summary>
		public SqlConnection GetConnectionWDB()
		{
			OpenConnectionWDB();
			return _connectionWDB;
		}

		/// <summary>
		/// The connection is created once and stays open until CloseConnectionWDB. If opening
		/// fails, the field is disposed and reset before the exception is rethrown, so the next
		/// call starts over.
		/// </summary>
		private void OpenConnectionWDB()
		{
			if (_connectionWDB == null)
			{
				try
				{
					_connectionWDB = new SqlConnection
					{
						ConnectionString = KKConfig.ConnectionStringFactory.GetConnectionString(ConnectionStringType.NoDbConnection)
					};

					_connectionWDB.Open();
				}
				catch
				{
					this.CloseConnectionWDB();
					throw;
				}
			}
		}

		/// <summary>
		/// Expects GetConnection, or ResetThreadConnection with a string, to have run first,
		/// because _threadConnection is used without a null check.
		/// </summary>
		public void CloseConnection()
		{
			_threadConnection.CloseConnectionForThread();
		}

		/// <summary>
		/// Does nothing when no connection is held, so it can be called repeatedly.
		/// </summary>
		public void CloseConnectionWDB()
		{
			if (_connectionWDB != null)
			{
				_connectionWDB.Close();
				_connectionWDB.Dispose();
				_connectionWDB = null;
			}
		}

		/// <summary>
		/// A false result means either that the database is missing or that the check failed with a
		/// SqlException, which is logged and shown.
		/// </summary>
		public bool DBExist()
		{
			var dbfunc = new DatabaseFunctionsWDB(KKConfig.ConnectionStringFactory);

			try
			{
				return dbfunc.DBExist();
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				MessageBox.Show(TextDict.LanguageDict.GetText("txtDBExistQueryErrorCont",ex.Message),
					TextDict.LanguageDict.GetText("txtDBExistQueryErrorHead"),
					MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
		}

        /// <summary>
        /// The returned batch is appended to the CREATE DATABASE text, so the options are set in
        /// the same command. For example, the name "a]b" becomes [a]]b].
        /// </summary>
        private static string GetDatabaseOptionsAlterString(string dbName)
        {
            // Only bracket escaping happens here. Callers pass the name with its single quotes
            // left as they are.
            string name = dbName.Replace("]", "]]");
            return $"ALTER DATABASE [{name}] SET COMPATIBILITY_LEVEL = 100 " +
                $"ALTER DATABASE [{name}] SET ANSI_NULL_DEFAULT OFF  " +
                $"ALTER DATABASE [{name}] SET ANSI_NULLS ON  " +
                $"ALTER DATABASE [{name}] SET ANSI_PADDING ON  " +
                $"ALTER DATABASE [{name}] SET ANSI_WARNINGS OFF  " +
                $"ALTER DATABASE [{name}] SET ARITHABORT OFF  " +
                $"ALTER DATABASE [{name}] SET AUTO_CLOSE OFF  " +
                $"ALTER DATABASE [{name}] SET AUTO_SHRINK OFF  " +
                $"ALTER DATABASE [{name}] SET AUTO_CREATE_STATISTICS ON " +
                $"ALTER DATABASE [{name}] SET AUTO_UPDATE_STATISTICS ON  " +
                $"ALTER DATABASE [{name}] SET CURSOR_CLOSE_ON_COMMIT OFF  " +
                $"ALTER DATABASE [{name}] SET CURSOR_DEFAULT  GLOBAL  " +
                $"ALTER DATABASE [{name}] SET CONCAT_NULL_YIELDS_NULL OFF  " +
                $"ALTER DATABASE [{name}] SET NUMERIC_ROUNDABORT OFF  " +
                $"ALTER DATABASE [{name}] SET QUOTED_IDENTIFIER ON  " +
                $"ALTER DATABASE [{name}] SET RECURSIVE_TRIGGERS OFF  " +
                $"ALTER DATABASE [{name}] SET DISABLE_BROKER  " +
                $"ALTER DATABASE [{name}] SET AUTO_UPDATE_STATISTICS_ASYNC OFF  " +
                $"ALTER DATABASE [{name}] SET DATE_CORRELATION_OPTIMIZATION OFF  " +
                $"ALTER DATABASE [{name}] SET PARAMETERIZATION SIMPLE  " +
                $"ALTER DATABASE [{name}] SET READ_COMMITTED_SNAPSHOT OFF  " +
                $"ALTER DATABASE [{name}] SET READ_WRITE  " +
                $"ALTER DATABASE [{name}] SET RECOVERY SIMPLE  " +
                $"ALTER DATABASE [{name}] SET MULTI_USER  " +
                $"ALTER DATABASE [{name}] SET PAGE_VERIFY CHECKSUM";
        }
		/// <summary>
		/// Uses the configured connection settings when ce is null. It returns true on success, or
		/// false after a message on a SqlException; other exceptions propagate.
		/// </summary>
		public bool CreateDB(IConnectionConfigElement ce = null, bool withoutUI = false)
		{
			try
			{
				if (ce == null)
				{
					ce = this.KKConfig.ConnectionConfig;
				}

				SqlCommand cmd;
				if (ce.LocalDB)
				{
					// Single quotes are doubled for the string literals; closing brackets are
					// doubled only for the bracketed identifier, which keeps single quotes as
					// they are. Each position gets its own escaping.
					string dbName = KKConfig.GetLocalDBFilename().Replace("'", "''");
					string dbIdentifier = KKConfig.GetLocalDBFilename().Replace("]", "]]");
					string dbLogName;
					// For an .mdf file the log files are named from the path without its
					// extension: C:\d\kk.mdf gives the logical log name C:\d\kk_log and the file
					// C:\d\kk_log.ldf.
					if (Path.GetExtension(dbName).ToLower() == ".mdf")
					{
						string p = Path.GetDirectoryName(dbName);
						char d = Path.DirectorySeparatorChar;
						dbLogName = p + d.ToString() + Path.GetFileNameWithoutExtension(dbName);
					}
					else
					{
						dbLogName = dbName;
					}
					
					cmd = new SqlCommand("SELECT name FROM master.sys.databases WHERE name = '" + dbName + "'"
						, this.GetConnectionWDB());
					var exScalar = cmd.ExecuteScalar();
					// The returned name is tested as a file path; when no file exists there, the
					// registration is detached so CREATE DATABASE can run.
					if (exScalar != null)
					{
						if (!File.Exists(exScalar.ToString()))
						{
							string sql = "sys.sp_detach_db '" + dbName + "'";
							cmd = new SqlCommand(sql, this.GetConnectionWDB());
							cmd.ExecuteNonQuery();
						}
					}
                    // A single command creates the data and log files with fixed sizes and the
                    // Polish_100_CI_AS collation, then runs the option batch.
                    using (cmd = new SqlCommand("CREATE DATABASE [" + dbIdentifier + "] CONTAINMENT = NONE " +
                        "ON  PRIMARY  " +
                        "( NAME = N'" + dbName + "', FILENAME = N'" + dbName + "' , SIZE = 4096KB , " +
                            "FILEGROWTH = 1024KB ) " +
                        "LOG ON  " +
                        "( NAME = N'" + dbLogName + "_log', FILENAME = N'" + dbLogName + "_log.ldf' , " +
                            "SIZE = 1024KB , FILEGROWTH = 10%)" +
                        " COLLATE Polish_100_CI_AS " + GetDatabaseOptionsAlterString(KKConfig.GetLocalDBFilename()), this.GetConnectionWDB()))
					{
                        cmd.ExecuteNonQuery();

						#region ustawienie PRIMARY jako domyślna grupa plików
						// Makes PRIMARY the default filegroup unless it already is.
						cmd = new SqlCommand("USE [" + dbIdentifier +"] IF NOT EXISTS (SELECT"
							+ " name FROM sys.filegroups WHERE is_default=1 AND name = N'PRIMARY') ALTER DATABASE ["
								+ dbIdentifier + "] MODIFY FILEGROUP [PRIMARY] DEFAULT "
							,
							this.GetConnectionWDB());
						cmd.ExecuteNonQuery();
						#endregion
					};
				}
				else
				{
					string dbName = ce.DatabaseRdb.Replace("'", "''");
					string dbIdentifier = ce.DatabaseRdb.Replace("]", "]]");
                    using (cmd = new SqlCommand("CREATE DATABASE [" + dbIdentifier + "]" +
						" COLLATE Polish_100_CI_AS " + GetDatabaseOptionsAlterString(ce.DatabaseRdb),
						this.GetConnectionWDB()))
					{
						cmd.ExecuteNonQuery();

						#region ustawienie PRIMARY jako domyślna grupa plików
						cmd.CommandText = "USE [" + dbIdentifier + "]"+
							"IF NOT EXISTS (SELECT name FROM sys.filegroups WHERE is_default=1 AND name = N'PRIMARY') ALTER DATABASE ["
							+ dbIdentifier + "] MODIFY FILEGROUP [PRIMARY] DEFAULT";
						cmd.ExecuteNonQuery();
						#endregion
					};
				}

				// Drops the thread connection so the next GetConnection rebuilds it from
				// configuration, then empties the pool for the server connection before the schema
				// update runs on this instance.
				ResetThreadConnection();
                SqlConnection.ClearPool(cmd.Connection);
				new DatabaseUpdateFacade(this, withoutUI)
					.Update(false);

				DateTime utc = Database.GetUTCDateTime();
				// The school year starts in September: a date in October of year Y gives Y, and a
				// date in March of year Y gives Y-1.
				Properties.Settings.Default.StudyListYearSchoolFrom = (utc.Month > 8) ? utc.Year : utc.Year - 1;
				Properties.Settings.Default.Save();
				// Writes the first archive log row with user id -1 and login bez_logowania,
				// stamped with the same server time.
				using (cmd = new SqlCommand("INSERT INTO archiwizacja_log(czas, "
					+ "id_uzytkownika, login) VALUES(@param_czas, @param_iduser, "
					+ "@param_login);", GetConnection()))
				{
					cmd.Parameters.Add("@param_czas", SqlDbType.DateTime).Value = utc;
					cmd.Parameters.Add("@param_iduser", SqlDbType.Int).Value = -1;
					cmd.Parameters.Add("@param_login", SqlDbType.NChar).Value = "bez_logowania";
					cmd.ExecuteNonQuery();
				};
			}
			catch (SqlException ex)
			{
				LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
				// The server connection is dropped so the next call opens a new one.
				CloseConnectionWDB();
				// Error number 262 gets the permission-error texts; any other number gets the
				// generic creation-failed texts.
				if (ex.Number == 262)
				{
					MessageBox.Show(
						TextDict.Get_DONT_USE_THIS_FUNCTION2("txtArchMsgCreateDBPermErrCont", new string[] { ex.Message }, false),
						TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtArchMsgCreateDBPermErrHead"),
						MessageBoxButton.OK, MessageBoxImage.Hand);
				} else
				{
					MessageBox.Show(
						TextDict.Get_DONT_USE_THIS_FUNCTION2("txtArchMsgCreateDBFailedCont", new string[] { ex.Message }, false),
						TextDict.Get_DONT_USE_THIS_FUNCTION2(txtname: "txtArchMsgCreateDBFailedHead"),
						MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			
				return false;
			}

			return true;
		}

		internal string GetMachineName()
		{
			string serverInfo = "";
			if (!KKConfig.ConnectionConfig.LocalDB)
			{
				object result;
				SqlCommand cmd = new SqlCommand("SELECT SERVERPROPERTY('MachineName')", Database.Instance.GetConnection());
				result = cmd.ExecuteScalar();
				if ((result != null) && (result != DBNull.Value))
				{
					serverInfo = result.ToString();
				}

				cmd = new SqlCommand("SELECT CONNECTIONPROPERTY('local_net_address')", Database.Instance.GetConnection());
				result = cmd.ExecuteScalar();
				if ((result != null) && (result != DBNull.Value))
				{
					if (!string.IsNullOrEmpty(result.ToString()))
					{
						serverInfo += " (" + result + ")";
					}
				}

				Database.Instance.CloseConnection();
			}

			return serverInfo;
		}


		#region static OStuff
		/// <summary>
		/// Set once in the constructor and used for every connection string and configuration
		/// lookup.
		/// </summary>
		public IBridaZaConfig KKConfig { get; }

		/// <summary>
		/// Records the managed thread id of the thread that constructed the instance.
		/// </summary>
		public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;

		private Database(IBridaZaConfig kkConfig)
		{
			this.KKConfig = kkConfig;
		}

		private static Database instance;
		private static object m_lock = new object();
		/// <summary>
		/// Double-checked locking creates the singleton once from GlobalConfig.Current. The
		/// instance keeps that configuration object, so later assignments to GlobalConfig.Current
		/// do not reach it.
		/// </summary>
		public static Database Instance
		{
			get
			{
				if (instance == null)
				{
					lock (m_lock)
					{
						if (instance == null)
						{
							instance = new Database(Properties.Config.GlobalConfig.Current);
						}
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Returns a separate instance with its own connection fields and no ThreadConnection, not
		/// the singleton; only the static DBCC flag is shared.
		/// </summary>
		public static IConnectionProvider NewInstance()
		{
			return new Database(BridaZa.Properties.Config.GlobalConfig.Current);
		}

		public IConnectionProvider CreateNewConnection()
		{
			return NewInstance();
		}
		#endregion
	}
}
