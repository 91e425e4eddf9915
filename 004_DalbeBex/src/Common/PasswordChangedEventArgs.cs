/*
 * Immutable value carrying a SecureString password, assigned once through the constructor.
 */
using System.Security;

namespace DalbeBex.Common
{
    public struct PasswordChangedEventArgs
    {
        public SecureString Password { get; }

        public PasswordChangedEventArgs(SecureString password)
            : this()
        {
            Password = password;
        }
    }
}
