using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using DalbeBex.Common.Extensions;
using DalbeBex.Common.Xml;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;

namespace BridaZa.ElementySystemu.Database
{
    /// <summary>
    /// Writes the user's activity log: one row of the Activity table per entry (the signed-in user of the
    /// thread, the document, the kind of activity, the server's UTC time and the history of the changed
    /// data as deflate-compressed JSON, as the activity list reads it back).
    /// </summary>
    public class Activity : IActivity
    {
        private readonly IDatabaseUseFactory _databaseUseFactory;

        public Activity(IDatabaseUseFactory databaseUseFactory)
        {
            _databaseUseFactory = databaseUseFactory;
        }

        public void LogActivity(EnumActivity activity) => LogActivity(activity, null, (IActivityHistory)null);

        public void LogActivity(EnumActivity activity, DataRow row) => LogActivity(activity, null, CreateHistory(row));

        public void LogActivity(EnumActivity activity, long? idDocument, DataSet dataSet) => LogActivity(activity, idDocument, CreateHistory(dataSet));

        public void LogActivity(EnumActivity akt, long? idDocument, IActivityHistory history = null)
        {
            IUserIdentity user = (Thread.CurrentPrincipal as IBridaZaPrincipal)?.UserIdentity;
            using IDatabaseUse use = _databaseUseFactory.Use();
            using var command = new SqlCommand("INSERT INTO Activity (IdUser, IdDocument, ActivityType, Date, FirstName, SurName, UserName, UidSession, History) "
                + "VALUES (@idUser, @idDocument, @type, GETUTCDATE(), @firstName, @surName, @userName, NULL, @history)", use.Connection, use.Transaction);
            command.Parameters.AddWithValue("@idUser", user == null ? DBNull.Value : user.Id);
            command.Parameters.AddWithValue("@idDocument", idDocument == null ? DBNull.Value : idDocument.Value);
            command.Parameters.AddWithValue("@type", (int)akt);
            command.Parameters.AddWithValue("@firstName", (object)user?.Firstname ?? DBNull.Value);
            command.Parameters.AddWithValue("@surName", (object)user?.Surname ?? DBNull.Value);
            command.Parameters.AddWithValue("@userName", (object)user?.Name ?? DBNull.Value);
            command.Parameters.Add("@history", SqlDbType.VarBinary).Value = history == null ? DBNull.Value : SerializeHistory(history);
            command.ExecuteNonQuery();
        }

        /// <summary>The history as the activity list reads it: UTF-8 JSON, deflate-compressed.</summary>
        public static byte[] SerializeHistory(IActivityHistory history)
        {
            return MultiDataContractSerializer.SerializeToArrayByte(history, MultiDataContractSerializerType.JSON).CompressDeflate();
        }

        public IActivityHistory CreateHistory(DataSet ds) => new ActivityHistory(ds);

        public IActivityHistory CreateHistory(DataRow row) => new ActivityHistory(row);
    }
}
