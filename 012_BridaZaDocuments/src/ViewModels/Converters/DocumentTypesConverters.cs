using System;
using System.Globalization;
using System.Windows.Data;
using DalbeBex.Resources.Lang.TextDict;

namespace BridaZa.Documents.ViewModels.Converters
{
    /// <summary>
    /// A list row's type (table name or document type code) to its name in the user's language.
    /// </summary>
    public class DocumentTypesConverters : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = value?.ToString();
            return string.IsNullOrEmpty(type) ? string.Empty : LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Type." + type);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
