/*
 * Builds tooltip text from a key and an optional middle part, looking composed keys up in the
 * language dictionary.
 */
using DalbeBex.Common;
using DalbeBex.Language;
using DalbeBex.Resources.Lang;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DalbeBex.Controls.Converters
{
    /// <summary>
    /// Converter für ToolTips zu Comboboxen, Buttons, Checkboxen, Radiobuttons
    /// </summary>
    public class ToolTipResultConverter : IValueConverter
    {
        /// <summary>
        /// Without a middle part the key is returned as is, unless blank, which gives the
        /// "ToolTipAnswerKeySpace" text. With one, a leading space becomes "Space": middle "Btn"
        /// and key " A" look up "ToolTipAnswerBtnSpaceA", and an empty key looks up
        /// "ToolTipAnswerBtnSpace".
        /// </summary>
        public static string PrepareText(string langPostfixOrKey, string? langMiddlefix, ILanguageDict dict)
        {
            if (string.IsNullOrEmpty(langMiddlefix))
            {
                if (string.IsNullOrWhiteSpace(langPostfixOrKey))
                {
                    langPostfixOrKey = dict.GetText("ToolTipAnswerKeySpace");
                }
                return langPostfixOrKey;
            }
            if (string.IsNullOrEmpty(langPostfixOrKey))
                langPostfixOrKey = "Space";
            else if (langPostfixOrKey[0] == ' ')
                langPostfixOrKey = "Space" + langPostfixOrKey.Substring(1);
            return dict.GetText("ToolTipAnswer" + langMiddlefix + langPostfixOrKey);
        }

        public object Convert(object langPostfixOrKey, Type targetType, object langMiddlefix, CultureInfo culture)
        {
            // A null value yields an empty tooltip; the converter parameter is used as middle part
            // only when it is a string.
            if (langPostfixOrKey == null)
            {
                return "";
            }
            return PrepareText(langPostfixOrKey.ToString(), langMiddlefix as string, Resources.Lang.TextDict.LanguageDict.Instance);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
