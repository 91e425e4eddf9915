using System;
using System.Linq;
using System.Windows;
using System.Xml;

namespace DalbeBex.Common
{
    /// <summary>
    /// Reads and writes parameters kept in a Tag string as name(value) entries separated by spaces,
    /// e.g. " Margin(1,2,3,4)".
    /// </summary>
    public static class TagExtensionCoder
    {
        public static bool GetTagParamValue(string tagStr, string paramName, out double value)
        {
            value = 0;
            if (!GetTagParamValue(tagStr, paramName, out string valueStr))
                return false;

            try
            {
                // XmlConvert parses with invariant culture, so "1.5" is read the same in every
                // locale.
                value = XmlConvert.ToDouble(valueStr);
                return true;
            }
            catch (FormatException) { }
            return false;
        }

        public static bool GetTagParamValue(string tagStr, string paramName, out int value)
        {
            value = 0;
            if (!GetTagParamValue(tagStr, paramName, out string valueStr))
                return false;

            return int.TryParse(valueStr, out value);
        }

        /// <summary>
        /// A value without exactly four parts still returns true with a zero Thickness.
        /// </summary>
        public static bool GetTagParamValue(string tagStr, string paramName, out Thickness value)
        {
            value = new Thickness();
            if (!GetTagParamValue(tagStr, paramName, out string valueStr))
                return false;

            try
            {
                var thickness = valueStr.Split(',');
                if (thickness.Count() == 4)
                {
                    value.Left = XmlConvert.ToDouble(thickness[0]);
                    value.Top = XmlConvert.ToDouble(thickness[1]);
                    value.Right = XmlConvert.ToDouble(thickness[2]);
                    value.Bottom = XmlConvert.ToDouble(thickness[3]);
                }
                return true;
            }
            catch (FormatException) { }
            return false;
        }

        public static bool GetTagParamValue(string tagStr, string paramName, out string value)
        {
            // A leading space is added when the name lacks one; " W" then cannot
            // match a name such as "BW".
            if (!paramName.StartsWith(" "))
            {
                paramName = " " + paramName;
            }

            value = string.Empty;
            // A null tag gives a null value, while a missing parameter gives an empty string.
            if (tagStr == null)
            {
                value = null;
                return false;
            }
            // A name at the very start of the tag has no space before it.
            tagStr = " " + tagStr;

            // The extra 1 counts the "(" following the name.
            int paramNameLength = paramName.Length + 1;

            //sprawdź czy już istnieje taki parametr
            int indexOfparamName;
            indexOfparamName = tagStr.IndexOf(paramName + "(");
            if (indexOfparamName != -1)
            {
                //znajdz koniec parametru
                int indexOfEnd = tagStr.IndexOf(")", (int)(indexOfparamName) + paramNameLength);
                if (indexOfEnd != -1)
                {
                    // For " W(12)" the value is "12": the text between "(" and the first ")" after
                    // it.
                    value = tagStr.Substring((int)(indexOfparamName) + paramNameLength, indexOfEnd - indexOfparamName - paramNameLength);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Plain substring test, so "W" also matches inside "BW(2)".
        /// </summary>
        public static bool HasTagParam(string tagStr, string paramName)
        {
            return tagStr?.Contains(paramName) == true;
        }

        public static string RemoveTagParam(string tag, string tagToRemove)
        {
            return tag?.Replace(tagToRemove, "");
        }

        /// <summary>
        /// Uzupełnia ciąg znaków Tag lub go usuwa
        /// </summary>
        /// <param name="tagStr">Ciąg znaków Tag</param>
        /// <param name="paramName">Nazwa parametru</param>
        /// <param name="exist">Czy dodać</param>
        public static bool SetTagParamExistance(ref string tagStr, string paramName, bool exist)
        {
            if (exist)
            {
                //sprawdź czy już istnieje taki parametr
                if (HasTagParam(tagStr, paramName))
                    return false;

                // A null tag becomes " name" because concatenation treats null as empty.
                tagStr = tagStr + " " + paramName;
                return true;
            }
            else
            {
                if (HasTagParam(tagStr, paramName))
                {
                    //odrzuć fragment paramName
                    tagStr = tagStr.Replace(paramName, "").Replace("  ", " ");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uzupełnia ciąg znaków Tag
        /// </summary>
        /// <param name="elem">Element, do którego należy Tag</param>
        /// <param name="paramName">Nazwa parametru</param>
        /// <param name="value">Wartość parametru</param>
        public static bool SetTagParamValue(FrameworkElement elem, string paramName, Thickness value)
        {
            // A null Tag is replaced with an empty string before parsing; Tag is written back only
            // when the text changed.
            if (elem.Tag == null)
                elem.Tag = string.Empty;

            string tagStr = elem.Tag.ToString();
            if (SetTagParamValue(ref tagStr, paramName, value))
            {
                elem.Tag = tagStr;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uzupełnia ciąg znaków Tag
        /// </summary>
        /// <param name="tagStr">Ciąg znaków Tag</param>
        /// <param name="paramName">Nazwa parametru</param>
        /// <param name="value">Wartość parametru</param>
        public static bool SetTagParamValue(ref string tagStr, string paramName, Thickness value)
        {
            if (tagStr == null)
                tagStr = string.Empty;

            // Here the name is matched after a space or at the tag's start, like the reader.
            int paramNameLength = paramName.Length + 1;

            //sprawdź czy już istnieje taki parametr
            int indexOfparamName;
            indexOfparamName = (" " + tagStr).IndexOf(" " + paramName + "(");
            if (indexOfparamName != -1)
            {
                //wyodrębnij początek bez parametru
                string str = tagStr.Substring(0, (int)(indexOfparamName) + paramNameLength);
                //dodaj parametr
                str = str + XmlConvert.ToString(value.Left) + "," + XmlConvert.ToString(value.Top) + "," + XmlConvert.ToString(value.Right) + "," + XmlConvert.ToString(value.Bottom) + ")";
                //znajdz koniec parametru
                int indexOfEnd = tagStr.IndexOf(")", (int)(indexOfparamName) + paramNameLength);
                // Without a closing ")", the rest of the old tag is dropped.
                if (indexOfEnd != -1)
                {
                    //dodaj ostatek bez parametru
                    str = str + tagStr.Substring(indexOfEnd + 1);
                }
                //uzupełnij istniejący Tag
                if (tagStr != str)
                {
                    tagStr = str;
                    return true;
                }
                return false;
            }
            else
            {
                //uzupełnij Tag
                tagStr = tagStr + " " + paramName + "(" + XmlConvert.ToString(value.Left) + "," + XmlConvert.ToString(value.Top) + "," + XmlConvert.ToString(value.Right) + "," + XmlConvert.ToString(value.Bottom) + ")";
                return true;
            }
        }
    }
}
