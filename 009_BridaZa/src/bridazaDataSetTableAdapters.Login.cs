using BridaZa.Authentication.DataSetsTableAdapters;

namespace BridaZa.bridazaDataSetTableAdapters
{
    /// <summary>
    /// The minimum data of a user from the uzytkownicy table, on the caller's connection; every value a parameter.
    /// </summary>
    public class uzytkownicy_minimumTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "uzytkownicy";
        protected override string[] KeyColumns => new[] { "id" };
        protected override string[] DataColumns => new[] { "Nazwa", "Imie", "Nazwisko", "Role", "hidden", "DatePwdChange" };

        /// <summary>The active user with this login whose stored password hash is the given one.</summary>
        public bridazaDataSet.uzytkownicy_minimumDataTable GetMinimumDataToLogin(string username, string passwordHash)
            => Get<bridazaDataSet.uzytkownicy_minimumDataTable>(SelectAll + " WHERE [Nazwa] = @nazwa AND [Haslo] = @haslo AND [hidden] = 0",
                ("@nazwa", username), ("@haslo", passwordHash));

        /// <summary>The user remembered on this Windows account under the given key.</summary>
        public int FillByRememberPassword(bridazaDataSet.uzytkownicy_minimumDataTable table, string key, string systemUserId)
            => FillWith(table, SelectAll + " WHERE [hidden] = 0 AND [id] IN (SELECT [UserId] FROM [UserAutoLogin] WHERE [Key] = @key AND [SystemUserId] = @sid)",
                ("@key", key), ("@sid", systemUserId));

        public object UserCountWithHidden() => Scalar("SELECT COUNT(*) FROM [uzytkownicy]");

        public object UserCountWithoutHidden() => Scalar("SELECT COUNT(*) FROM [uzytkownicy] WHERE [hidden] = 0");
    }

    /// <summary>
    /// The users remembered on a computer (UserAutoLogin), on the caller's connection; every value a parameter.
    /// </summary>
    public class UserAutoLoginTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "UserAutoLogin";
        protected override string[] KeyColumns => new[] { "Id" };
        protected override string[] DataColumns => new[] { "UserId", "Key", "SystemId", "SystemUserId", "PcName", "PcUserName", "DateSave", "DateLastLogged" };

        public int Fill(bridazaDataSet.UserAutoLoginDataTable table) => FillWith(table, SelectAll);

        /// <summary>The rows of this computer (its domain SID) and Windows account (the user's SID).</summary>
        public int FillBySystemId(bridazaDataSet.UserAutoLoginDataTable table, string systemId, string systemUserId)
            => FillWith(table, SelectAll + " WHERE [SystemId] = @systemId AND [SystemUserId] = @systemUserId", ("@systemId", systemId), ("@systemUserId", systemUserId));

        public int FillByUserId(bridazaDataSet.UserAutoLoginDataTable table, int userId)
            => FillWith(table, SelectAll + " WHERE [UserId] = @userId", ("@userId", userId));
    }
}

namespace BridaZa.bridazaDataSetTableAdapters
{
    /// <summary>
    /// The single queries of the dataset: the history of a changed document (the history table the activity
    /// log of schema 45 is rebuilt from), on a connection of the program's configuration.
    /// </summary>
    public class QueriesTableAdapter
    {
        /// <summary>
        /// Writes the compressed snapshot of a document as changed (operation "U") in this session, by the
        /// signed-in user of the thread, at the server's time.
        /// </summary>
        public int DataChanged(string sessionUid, int docId, string docType, string content)
        {
            var user = (System.Threading.Thread.CurrentPrincipal as BridaZa.Stuff.Providers.Users.IBridaZaPrincipal)?.UserIdentity;
            using var connection = new System.Data.SqlClient.SqlConnection(BridaZa.Properties.Config.GlobalConfig.Current.ConnectionStringFactory.GetConnectionString(BridaZa.Database.Connection.ConnectionStringType.Normal));
            connection.Open();
            using var command = new System.Data.SqlClient.SqlCommand("INSERT INTO history (UserId, UserFirstname, UserSurname, UserSessionUid, DocId, DocType, OperationType, Content, DateChanged) "
                + "VALUES (@userId, @firstname, @surname, @uid, @docId, @docType, 'U', @content, GETDATE())", connection);
            command.Parameters.AddWithValue("@userId", user == null ? System.DBNull.Value : user.Id);
            command.Parameters.AddWithValue("@firstname", (object)user?.Firstname ?? System.DBNull.Value);
            command.Parameters.AddWithValue("@surname", (object)user?.Surname ?? System.DBNull.Value);
            command.Parameters.AddWithValue("@uid", (object)sessionUid ?? System.DBNull.Value);
            command.Parameters.AddWithValue("@docId", docId);
            command.Parameters.AddWithValue("@docType", docType);
            command.Parameters.AddWithValue("@content", (object)content ?? System.DBNull.Value);
            return command.ExecuteNonQuery();
        }
    }
}
