/*
 * Immutable record holding an employee's id, username, and old and new password hashes, exposed
 * through IEmployeeUserPasswordData, with value equality over all four properties.
 */
using BridaZa.Stuff.Providers.Database.Schemas;

namespace BridaZa.Database.Schemas.Transfers.Employees
{
    public record EmployeeUserPasswordData : IEmployeeUserPasswordData
    {
        public long Id { get; }

        public string OldPasswordHash { get; }

        public string NewPasswordHash { get; }
        public string Username { get; }

        /// <summary>
        /// The argument order (id, old hash, username, new hash) differs from the property order,
        /// so callers passing positionally must put the username third.
        /// </summary>
        public EmployeeUserPasswordData(long id, string oldPasswordHash, string userName, string newPasswordHash)
        {
            this.Id = id;
            this.Username = userName;
            this.OldPasswordHash = oldPasswordHash;
            this.NewPasswordHash = newPasswordHash;
        }
    }
}
