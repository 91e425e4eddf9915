using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Users;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication
{
    /// <summary>
    /// Identity of the signed-in user, loaded from a uzytkownicy row and its certificates. The
    /// password is kept as a hash of the login and the password together, and must be changed again
    /// once its change date (DatePwdChange) has passed.
    /// </summary>
    public class KomIdentity : IUserIdentity
    {
        /// <summary>Days a newly set password stays valid.</summary>
        public const int DaysToExpirePassword = 30;

        private readonly IDatabaseProvider databaseProvider;
        private Dictionary<string, string> certificates = new Dictionary<string, string>();

        public KomIdentity(IDatabaseProvider databaseProvider)
        {
            this.databaseProvider = databaseProvider;
        }

        public long Id { get; private set; } = -1;
        public string Name { get; private set; }
        public string Roles { get; private set; } = string.Empty;
        public string Firstname { get; private set; }
        public string Surname { get; private set; }
        public string PasswordHash { get; private set; }
        public string Email { get; private set; }
        public DateTime? DatePwdChange { get; private set; }
        public IUserSetting Settings { get; set; }
        public ILicenseStatus LicenseStatusH { get; set; }
        public IReadOnlyDictionary<string, string> Certificates => certificates;
        public string NameForSigningCards => $"{Firstname} {Surname}".Trim();
        public string AuthenticationType => "BridaZa";
        public bool IsAuthenticated => Id >= 0;

        public SpecyficAccessMode GetSpecyficAccessMode
            => UserPrincipal.IsRoleIn(Roles, UserRole.SYSTEM_DATA_EDITOR) ? SpecyficAccessMode.ExtendedEditor : SpecyficAccessMode.Normal;

        /// <summary>True once the date by which the password must be changed has come.</summary>
        public bool IsPasswordExpired(DateTime utcNow) => DatePwdChange.HasValue && DatePwdChange.Value <= utcNow;

        /// <summary>
        /// Takes the user from a uzytkownicy row (or a row with fewer of its columns) and, when
        /// given, the certificate numbers by document type.
        /// </summary>
        public void LoadFromDBRow(DataRow row, DataSets.EmployeeCertificatesDataTable certificatesTable = null)
        {
            Id = Convert.ToInt64(row["id"]);
            Name = Read<string>(row, "Nazwa");
            Firstname = Read<string>(row, "Imie");
            Surname = Read<string>(row, "Nazwisko");
            PasswordHash = Read<string>(row, "Haslo");
            Email = Read<string>(row, "email");
            Roles = Read<string>(row, "Role") ?? string.Empty;
            DatePwdChange = row.Table.Columns.Contains("DatePwdChange") && row["DatePwdChange"] is DateTime date ? date : null;
            certificates = new Dictionary<string, string>();
            if (certificatesTable != null)
            {
                foreach (var item in certificatesTable.Where(x => !x.Iscertificate_numberNull()))
                    certificates[item.document_type] = item.certificate_number;
            }
        }

        private static T Read<T>(DataRow row, string column) where T : class
            => row.Table.Columns.Contains(column) ? row[column] as T : null;

        public DataRow GetDBRow(long id)
        {
            using var use = databaseProvider.DatabaseUseFactory.Use();
            var table = new DataSetsTableAdapters.uzytkownicyTableAdapter { Connection = use.Connection, Transaction = use.Transaction }.GetDataById((int)id);
            return table.Count > 0 ? table[0] : null;
        }

        public void UpdateData(IUserIdentityData employee)
        {
            Name = employee.Username;
            Firstname = employee.Firstname;
            Surname = employee.Lastname;
            if (employee.Certificates != null)
                certificates = employee.Certificates.Where(x => x.CertificateNumber != null).ToDictionary(x => x.DocumentTypeCode, x => x.CertificateNumber);
        }

        string IUserIdentity.GetPasswordHash(string username, string password) => GetPasswordHash(username, password);

        /// <summary>
        /// MD5 of the login (case ignored) joined with the password, as lower-case hex: the same
        /// password gives different hashes for different users.
        /// </summary>
        public static string GetPasswordHash(string username, string password)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes((username ?? string.Empty).Trim().ToLowerInvariant() + password));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public static string PreparePasswordHash(string username, string password) => GetPasswordHash(username, password);

        /// <summary>Sets the login and the hash of the new password, valid for DaysToExpirePassword days.</summary>
        public static void SetUserAndPassword(IDatabaseProvider databaseProvider, DataRow row, string username, string password)
        {
            row["Nazwa"] = username;
            row["Haslo"] = GetPasswordHash(username, password);
            row["DatePwdChange"] = databaseProvider.GetUTCDateTime().AddDays(DaysToExpirePassword);
        }

        /// <summary>A new, not yet saved user row, as the view of a table of its own.</summary>
        public static DataRowView CreateNewDBRowView(IDatabaseProvider databaseProvider)
        {
            var table = new DataSets.uzytkownicyDataTable();
            var row = table.NewuzytkownicyRow();
            row.uid = Guid.NewGuid().ToString();
            row.hidden = false;
            row.Role = string.Empty;
            row.DatePwdChange = databaseProvider.GetUTCDateTime();
            table.AdduzytkownicyRow(row);
            return table.DefaultView[0];
        }
    }
}
