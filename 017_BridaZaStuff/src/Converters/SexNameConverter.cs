/*
 * Turns a sex id into localized text for WPF bindings, and builds the list of every sex value with
 * its localized name. Convert parses the bound value as an integer and passes it, with an optional
 * key suffix taken from the converter parameter, to GetSexNameById. GetSexNameById builds a
 * dictionary key and looks it up. Binding back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DalbeBex.Resources.Lang;
using TextDict = DalbeBex.Resources.Lang.TextDict.LanguageDict;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.Resources.Language;

namespace BridaZa.Stuff.Converters
{
    public class SexNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string parameter, including null, gives an empty suffix, so the plain key is
            // looked up.
            string sufix = parameter is string ? parameter as string : string.Empty;

            int numberId;
            // Null or any value whose text is not an integer falls to id 0 and shows the Unknown
            // text.
            if (Int32.TryParse(value?.ToString(), out numberId))
                return GetSexNameById(numberId, sufix);
            else
                return GetSexNameById(0, sufix);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static string GetSexNameById(int id, string sufix)
        {
            // The key is Dic.LANGUAGE_SEX followed by the enum name and the suffix. For example,
            // id 2 with suffix "" gives LANGUAGE_SEX + "Female". Ids other than 1 and 2 give
            // Unknown.
            switch (id)
            {
                case 1:
                    return TextDict.GetText(Dic.LANGUAGE_SEX + SexEnum.Male + sufix);
                case 2:
                    return TextDict.GetText(Dic.LANGUAGE_SEX + SexEnum.Female + sufix);
                default:
                    return TextDict.GetText(Dic.LANGUAGE_SEX + SexEnum.Unknown + sufix);
            }
        }

        public static List<KeyValuePair<byte, string>> GetSexList()
        {
            var result = new List<KeyValuePair<byte, string>>();
            
            // Enum.GetValues returns Unknown, Male and Female in ascending value order. Each
            // value's byte becomes the key, and its text is looked up without a suffix.
            foreach (SexEnum pSex in Enum.GetValues(typeof(SexEnum)))
            {
                var strWieTypeName = TextDict.GetText(Dic.LANGUAGE_SEX + pSex);
                var kWieType = new KeyValuePair<byte, string>((byte)pSex, strWieTypeName);
                result.Add(kWieType);
            }

            return result;
        }
    }
}
