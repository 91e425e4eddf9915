/*
 * Holds the role name constants and reads role data through the injected database provider. One
 * method runs a scalar count through the users table adapter on a connection taken for that single
 * call. Two iterator methods read the role table and yield either bare names or id and name
 * elements. Because they are iterators, the table is only read once enumeration starts.
 */
using System.Collections.Generic;
using System.Data;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Users.Elements;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Authentication.Users;

public class UserRole
{
    public const string SYSTEM_DATA_EDITOR = "SYSTEM_EDITOR";

    public const string ADMINISTRATOR = "Administrator";

    public const string ADMINISTRATOR_OF_GROUP = "GroupAdmin";

    public const string ADMINISTRATOR_OF_TEAM = "TeamAdmin";

    internal const string LICENCE_MANAGER = "LicenceManager";

    internal const string DIRECTOR = "Director";

    internal const string USER = "User";

    internal const string HR = "HR";

    internal const char SEPARATOR = ',';

    private IDatabaseProvider databaseProvider;

    public UserRole(IDatabaseProvider databaseProvider)
    {
        this.databaseProvider = databaseProvider;
    }

    public bool ImOnlyAdministrator(int userId)
    {
        // The adapter borrows this use's connection, and both are disposed when the block ends.
        using (IDatabaseUse databaseUse = databaseProvider.DatabaseUseFactory.Use())
        {
            using DataSetsTableAdapters.uzytkownicyTableAdapter uzytkownicyTableAdapter = new DataSetsTableAdapters.uzytkownicyTableAdapter
            {
                Connection = databaseUse.Connection!
            };
            object obj = uzytkownicyTableAdapter.ScalarQueryCountRoleWithoutUser("Administrator", userId);
            // A null or non-int scalar returns false. An int returns true only when it is zero: 0
            // gives true, 2 gives false.
            if (!(obj is int num))
            {
                return false;
            }
            return num == 0;
        }
    }

    public IEnumerable<string> GetAllRolesName()
    {
        DataTable allRoleTable = new ServiceDataSet(databaseProvider).GetAllRoleTable();
        foreach (DataRow row in allRoleTable.Rows)
        {
            // Rows whose Name is DBNull or not a string are skipped rather than failing.
            if (row["Name"] is string text)
            {
                yield return text;
            }
        }
    }

    public IEnumerable<UserRoleElement> GetAllRoleElements()
    {
        DataTable allRoleTable = new ServiceDataSet(databaseProvider).GetAllRoleTable();
        foreach (DataRow row in allRoleTable.Rows)
        {
            // Unlike GetAllRolesName, these direct casts throw when id is not an int or name is
            // DBNull.
            UserRoleElement userRoleElement = new UserRoleElement((int)row["id"], (string)row["name"]);
            yield return userRoleElement;
        }
    }
}
