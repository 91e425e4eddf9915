using DalbeBex.Common;
using System;
using System.Linq.Expressions;
using System.Security;

using IValidate = DalbeBex.MVVM.Validator.IValidatorHelper;


namespace BridaZa.Authentication.Features.Employees
{
    /// <summary>
    /// Tworzy walidację drugiego hasła.
    /// <br />Należy sprawdzić czy <b>secondPassword</b> jest takie samo jak <b>password</b>.
    /// </summary>
    internal class AuthValidatorHelper
    {
        /// <summary>
        /// tworzy walidację 
        /// </summary>
        /// <param name="validator"></param>
        /// <param name="expression"></param>
        public static void AddRuleCompare(IValidate validator, Expression<Func<SecureString>> expression,  Expression<Func<SecureString>> expressionTwo)
        {
            // The rule ignores the value passed in and reads both fields again through their
            // expressions, so it always compares the current values of both passwords.
            validator.AddRule(expression, (SecureString _) =>
                CompareTwoSecureString(expression, expressionTwo), "Podane hasła nie pasują do siebie.");
        }

        public static void AddRuleCorrectLength(IValidate validator, Expression<Func<SecureString>> expression, int minLengthPassword)
        {
            validator.AddRule(expression, (SecureString _) =>
                CheckSecureStringInCorrectLength(expression, minLengthPassword), $"Wpisane hasło musi mieć przynajmniej {minLengthPassword} znaków.");
        }

        private static bool CompareTwoSecureString(Expression<Func<SecureString>> expression, Expression<Func<SecureString>> expressionTwo)
        {
            // A missing expression counts as a match, so the rule never fails when either side is
            // absent.
            if (expression == null || expressionTwo == null) return true;
            var body = expression.Body as MemberExpression;
            var bodyTwo = expressionTwo.Body as MemberExpression;
            // Compiling and invoking the member expression reads the live SecureString held by the
            // bound property at validation time.
            SecureString lambda = Expression.Lambda(body).Compile().DynamicInvoke() as SecureString;
            SecureString lambdaTwo = Expression.Lambda(bodyTwo).Compile().DynamicInvoke() as SecureString;
            return UniversalFunctions.EqualString(lambda, lambdaTwo);
        }

        /// <summary>
        /// sprawdza czy element z wyrażenia <b>Lambda</b> ma przynajmniej <b>length</b> znaków
        /// <br /> jeżeli jest krótszy lub go brak, zwracany jest <c>false</c>. W p.p <c>true</c>
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private static bool CheckSecureStringInCorrectLength(Expression<Func<SecureString>> expression, int length)
        {
            // No expression or no value means the length check fails, so an empty password field
            // shows the minimum-length message.
            if (expression == null) return false;
            var body = expression.Body as MemberExpression;
            SecureString lambda = Expression.Lambda(body).Compile().DynamicInvoke() as SecureString;
            if (lambda == null) return false;
            // SecureString.Length counts characters, so with a minimum of 8 a 7-character password
            // is rejected.
            return lambda.Length >= length;
        }
    }
}
