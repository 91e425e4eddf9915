/*
 * Extension methods that register validation rules on an IValidatorHelper. Each one builds a
 * localized error message, then passes the property expression, a check function and that message
 * to AddRule. Every check returns true when the value is acceptable. Most messages come from
 * GetErrorText, which uses a localized field label when a prefix is given; the PESEL rule always
 * uses the raw property name.
 */
using DalbeBex.Common;
using DalbeBex.Data;
using DalbeBex.Resources.Lang.TextDict;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;

namespace DalbeBex.MVVM.Validator
{
    public static class ValidatorFunctions
    {
        public static void AddRulePESEL(this IValidatorHelper validator, Expression<Func<string>> expression)
        { 
            string errorText = LanguageDict.GetText("txt.DalbeBex.MVVM.Validate.PESEL.WrongValueLength", PropertyAccessHelper.GetPropertyName(expression));
            validator.AddRule(expression, AddRulePeselLengthCheck, errorText);
        }
        public static void AddRuleRequistNotEmpty<T>(this IValidatorHelper validator, Expression<Func<T>> expression, string languagePrefix)
        {
            string errorText = GetErrorText(expression, "RequestNotEmptyField", languagePrefix);
            validator.AddRule(expression, AddRuleRequistNotEmptyCheck, errorText);
        }
        public static void AddRuleRequistNotUseWhitespace(this IValidatorHelper validator, Expression<Func<string>> expression, string prefix)
        {
            string errorText = GetErrorText(expression, "RequestNotHasWhiteSpace", prefix);
            validator.AddRule(expression, AddRuleRequistNotUseWhitespaceCheck, errorText);
        }
        public static void AddRuleRequistNotIntersectionRangeDate(this IValidatorHelper validator, Expression<Func<DateTime?>> expression, Expression<Func<DateTime?>> start, Expression<Func<DateTime?>> end, IList<DateTimeRange> dates, string prefix)
        {
            string errorText = GetErrorText(expression, "RequestDateIsNotInUsedRange", prefix);
            // The check ignores the validated date and reads the current start and end values
            // instead.
            validator.AddRule(expression, (DateTime? date) => AddRuleRequestNotInRangeDate(dates, start, end), errorText);
        }
        public static void AddRuleCorrectEmail<T>(this IValidatorHelper validator, Expression<Func<T>> expression, string prefix = null)
        {
            string errorText = GetErrorText(expression, "FieldIsNotCorrectlyAdressEmail", prefix);
            validator.AddRule(expression, AddRuleCorrectEmail, errorText);
        }
        public static void AddRuleDateIsInFuture(this IValidatorHelper validator, Expression<Func<DateTime?>> expression, string prefix = null)
        {
            string errorText = GetErrorText(expression, "Date.IsFuture", prefix);
            validator.AddRule(expression, AddRuleDateIsNotFuture, errorText);
        }
        private static bool AddRuleRequestNotInRangeDate(IList<DateTimeRange> listDate, Expression<Func<DateTime?>> start, Expression<Func<DateTime?>> end)
        {
            // Both expressions are compiled and invoked on every validation, so the range reflects
            // the current values. Any overlap with an entry of listDate makes the rule fail.
            DateTime? dateStart = start.Compile().Invoke();
            DateTime? dateEnd = end.Compile().Invoke();
            DateTimeRange range = new DateTimeRange(dateStart, dateEnd);
            return !listDate.Where(x => range.Intersections(x)).Any();
        }
        private static bool AddRuleRequistNotEmptyCheck<T>(T value)
        {
            // Null fails, and strings fail when empty or whitespace; any other non-null value
            // passes.
            if (value is null)
                return false;
            if (value is string text)
                if (string.IsNullOrWhiteSpace(text))
                    return false;
            return true;
        }
        private static bool AddRuleCorrectEmail<T>(T value)
        {
            // Null and blank strings pass, and a non-string value fails.
            if (value is null) return true;
            bool result;
            if (value is string text)
            {
                if (string.IsNullOrWhiteSpace(text)) return true;
                text = text.Trim();
                try
                {
                    var addr = new MailAddress(text);
                    result = (addr.Address == text);
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            else return false;
            return result;
        }
        private static bool AddRuleDateIsNotFuture(DateTime? value)
        {
            // Null passes. Otherwise the date must be strictly earlier than the local
            // DateTime.Now, so any later moment fails.
            if (value is null) return true;
            DateTime now = DateTime.Now;
            return now > value;
        }
        private static  bool AddRuleRequistNotUseWhitespaceCheck(string value)
        {
            // Null or blank fails, and so does any whitespace character anywhere in the text, e.g.
            // "ab c".
            if (string.IsNullOrWhiteSpace(value))
                return false;
            return !value.Any(x => char.IsWhiteSpace(x));
        }
        private static bool AddRulePeselLengthCheck(object value)
        {
            // Null or blank passes. Otherwise the trimmed text must be exactly 11 characters, so "
            // 12345678901 " passes and "1234567890" fails.
            return value is null || value is string s && string.IsNullOrWhiteSpace(s) || ((string)value).Trim().Length == 11;
        }

        private static string GetErrorText<T>(Expression<Func<T>> expression, string errorKeyName, string languagePrefixFieldName)
        {
            string fieldName = PropertyAccessHelper.GetPropertyName(expression);

            // With a prefix, prefix plus the property name is looked up as a label key. A
            // non-empty result other than "No Label." replaces the raw name.
            if (languagePrefixFieldName != null)
            {
                string name = LanguageDict.GetText(languagePrefixFieldName + fieldName);
                if (name != null && name != "No Label." && name.Length > 0)
                {
                    // A trailing colon is dropped and the label is quoted, so a label E-mail:
                    // appears as "E-mail" in the message.
                    if (name[name.Length - 1] == ':') name = name.Substring(0, name.Length - 1);
                    fieldName = "\"" + name + "\"";
                }
            }
            // The message key is the fixed validation prefix plus errorKeyName, with the field
            // name as its replacement text.
            return LanguageDict.GetText("txt.DalbeBex.MVVM.Validate." + errorKeyName, fieldName);
        }
    }
}
