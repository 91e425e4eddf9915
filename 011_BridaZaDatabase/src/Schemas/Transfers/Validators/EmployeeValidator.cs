using BridaZa.Database.Schemas.Repositories;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using DalbeBex.MVVM.Validator;
using System;
using System.Linq.Expressions;

namespace BridaZa.Database.Schemas.Transfers.Validators
{
    /// <summary>
    /// Validation rules of an employee's data that need the database.
    /// </summary>
    public static class EmployeeValidator
    {
        /// <summary>
        /// The certificate number must be given and must not belong to another employee; the
        /// check asks the "user/profile" path with the employee's own id.
        /// </summary>
        public static void AddRuleCorrectCertyficateNumber(IValidatorHelper validator, Expression<Func<string>> expression, IEmployeeCertificateData data,
                                                           string documentTypeCode, long employeeId, IRequestServiceFactory requestServiceFactory)
        {
            validator.AddRule(expression, number => !string.IsNullOrWhiteSpace(number),
                $"Podaj numer zaświadczenia {documentTypeCode}.");
            validator.AddRule(expression, number => string.IsNullOrWhiteSpace(number) ||
                requestServiceFactory.Prepare().GetRepository<EmployeeRepository>().CheckCertificateIsUsed(employeeId, number.Trim()).GetAnswerObject<string>() == null,
                "Ten numer zaświadczenia ma już inny pracownik.");
        }
    }
}
