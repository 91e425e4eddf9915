/*
 * Holds two shapes of user data. IUserIdentity extends IIdentity with a user's id, roles, names,
 * password hash, email, password-change date, per-user settings, license status and string-keyed
 * certificates. It also offers a row lookup by id, an update from an IUserIdentityData and a hash
 * built from a username and password pair. IUserIdentityData is the plainer record that UpdateData
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Security.Principal;
using BridaZa.Stuff.Services;

namespace BridaZa.Stuff.Providers.Users
{
    public interface IUserIdentity : IIdentity
    {
        long Id { get; }
        string Roles { get; }
        string Firstname { get; }
        string Surname { get; }
        string PasswordHash { get; }
        string Email { get; }
        DateTime? DatePwdChange { get; }
        IUserSetting Settings { get; }

        ILicenseStatus LicenseStatusH { get; }

        IReadOnlyDictionary<string, string> Certificates { get; }

        /// <summary>
        /// Z ang. "useful for signing cards"
        /// </summary>
        string NameForSigningCards { get; }

        DataRow GetDBRow(long id);
        void UpdateData(IUserIdentityData employee);

        string GetPasswordHash(string username, string password);
    }

    /// <remarks>
    /// Do integracji z <see cref="DalbeBex.Database.Schemas.External.Employee"/>
    /// </remarks>
    public interface IUserIdentityData
    {
        /// <summary>
        /// An int here, while IUserIdentity.Id is a long, so copying it across widens one way and
        /// needs a range check the other way.
        /// </summary>
        int Id { get; }
        string Uid { get; }
        string Username { get; }
        string Firstname { get; }
        string Lastname { get; }
        ObservableCollection<IEmployeeCertificateData> Certificates { get; }
    }
}
