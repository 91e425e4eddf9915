/*
 * Checks the two password rules the employee forms add to a ValidatorHelper: a minimum length for
 * the first password and a repeat that must match it. The rules read the properties through
 * lambdas on every Validate call, so changing form.First after the rules are added changes the
 * result.
 */
using System.Security;
using BridaZa.Authentication.Features.Employees;
using DalbeBex.MVVM.Validator;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    public class PasswordRuleTests
    {
        private class Passwords
        {
            public SecureString First { get; set; }
            public SecureString Second { get; set; }
        }

        private static SecureString Secure(string text)
        {
            var result = new SecureString();
            foreach (char c in text) result.AppendChar(c);
            return result;
        }

        [Fact]
        public void NewPasswordNeedsEightCharactersAndTheSameRepeat()
        {
            // "Tajne12" has 7 characters, one short of 8, and differs from "Tajne123", so both
            // fields fail at first.
            var form = new Passwords { First = Secure("Tajne12"), Second = Secure("Tajne123") };
            var validator = new ValidatorHelper();
            AuthValidatorHelper.AddRuleCorrectLength(validator, () => form.First, 8);
            AuthValidatorHelper.AddRuleCompare(validator, () => form.Second, () => form.First);

            Assert.NotNull(validator.Validate(nameof(Passwords.First)));
            Assert.NotNull(validator.Validate(nameof(Passwords.Second)));

            form.First = Secure("Tajne123");
            Assert.Null(validator.Validate(nameof(Passwords.First)));
            Assert.Null(validator.Validate(nameof(Passwords.Second)));

            // A null password must count as failing the length rule rather than throw.
            form.First = null;
            Assert.NotNull(validator.Validate(nameof(Passwords.First)));
        }
    }
}
