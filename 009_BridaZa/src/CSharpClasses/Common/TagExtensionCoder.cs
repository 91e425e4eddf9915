/*
 * Reads and writes named parameters in a space-separated tag string, where a parameter is either a
 * bare name or name(value), as kept in a WPF element's Tag. The string reader extracts the value
 * text, and the Double and Thickness readers parse it with culture-invariant XmlConvert, returning
 * false instead of throwing on missing or malformed values. The writers append a parameter when it
 * is absent or replace its value in place, and report whether the string actually changed.
 */
using System;
using System.Linq;

using System.Windows;
using System.Xml;


namespace CSharpClasses.Common
{
    public class TagExtensionCoder
    {
        #region Static Methods

        #region GetTagParamValue

        public static Boolean GetTagParamValue(String tagStr, String paramName, out Double value)
        {
            value = 0;
            String strValue;
            if (!GetTagParamValue(tagStr, paramName, out strValue)) return false;
            try
            {
                value = XmlConvert.ToDouble(strValue);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static Boolean GetTagParamValue(String tagStr, String paramName, out Thickness value)
        {
            value = new Thickness();
            String strValue;
            if(!GetTagParamValue(tagStr, paramName, out strValue)) return false;
            try
            {
                // A value with fewer than four parts throws IndexOutOfRangeException, which is
                // handled below like a FormatException.
                String[] arr = strValue.Split(Char.Parse(","));
                // Parts beyond the fourth are ignored.
                value.Left = XmlConvert.ToDouble(arr[0]);
                value.Top = XmlConvert.ToDouble(arr[1]);
                value.Right = XmlConvert.ToDouble(arr[2]);
                value.Bottom = XmlConvert.ToDouble(arr[3]);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        public static Boolean GetTagParamValue(String tagStr, String paramName, out String value)
        {
            value = "";
            int lenPN = paramName.Length + 1;
            // Only the first occurrence of the name followed by "(" is read, and the value stops
            // at the next ")", so a value cannot contain a closing parenthesis.
            int posParam = tagStr.IndexOf(paramName + "(");
            if (posParam != -1)
            {
                int posEnd = tagStr.IndexOf(")", posParam + lenPN);
                if (posEnd != -1)
                {
                    // lenPN counts the name plus its opening parenthesis. For tag "Margin(1,2,3,4)
                    // Bold" and name "Margin": lenPN is 7, posParam is 0 and the closing ")" is at
                    // 14, so the value is Substring(7, 7) = "1,2,3,4".
                    value = tagStr.Substring(posParam + lenPN, posEnd - posParam - lenPN);
                    return true;
                }
            }
            return false;
        }
        
        #endregion

        public static Boolean HasTagParam(String tagStr, String paramName)
        {
            // A plain substring test, so it also finds a name that is written with a value, such
            // as "Bold" inside "Bold(1)".
            return tagStr.Contains(paramName);
        }

        public static Boolean SetTagParamExistance(ref String tagStr, String paramName, Boolean exist)
        {
            if(exist)
            {
                if(HasTagParam(tagStr, paramName))
                    return false;
                else
                {
                    tagStr = tagStr + " " + paramName;
                    return true;
                }
            }
            else
            {
                if(HasTagParam(tagStr, paramName))
                {
                    // Removes every occurrence of the name and then collapses double spaces in one
                    // pass, so a leading or trailing space can remain.
                    tagStr = tagStr.Replace(paramName, "").Replace("  ", " ");
                    return true;
                }
                return false;
            }
        }

        public static Boolean SetTagParamValue(FrameworkElement elem, String paramName, Thickness value)
        {
            if (elem.Tag == null)
                elem.Tag = string.Empty;
            String tagStr = elem.Tag.ToString();
            var changed = SetTagParamValue(ref tagStr, paramName, value);
            if (changed)
                elem.Tag = tagStr;
            return changed;
        }

        public static Boolean SetTagParamValue(ref String tagStr, String paramName, Thickness value)
        {
            int lenPN = paramName.Length + 1;
            int posParam = tagStr.IndexOf(paramName + "(");
            if (posParam != -1)
            {
                String newStr = tagStr.Substring(0, posParam + lenPN);
                // XmlConvert writes culture-invariant numbers, matching the comma delimiter and the
                // invariant parsing used by the reader.
                newStr += XmlConvert.ToString(value.Left) + "," + XmlConvert.ToString(value.Top) + "," + XmlConvert.ToString(value.Right) + "," + XmlConvert.ToString(value.Bottom) + ")";
                int posEnd = tagStr.IndexOf(")", posParam + lenPN);
                // Without a closing parenthesis the old tail is dropped and the new value ends the
                // string.
                if (posEnd != -1)
                    newStr += tagStr.Substring(posEnd+1);
                // Writing the same four numbers reproduces the old text. For example,
                // "Margin(1,2,3,4) Bold" set to 1,2,3,4 returns false, while 5,2,3,4 gives
                // "Margin(5,2,3,4) Bold" and true.
                if (tagStr != newStr)
                {
                    tagStr  = newStr;
                    return true;
                }
                return false;
            }
            else
            {
                // An absent parameter is appended after a space, so an empty tag given a zero
                // Thickness named Margin becomes " Margin(0,0,0,0)".
                tagStr = tagStr + " " + paramName + "(" + XmlConvert.ToString(value.Left) + "," + XmlConvert.ToString(value.Top) + "," + XmlConvert.ToString(value.Right) + "," + XmlConvert.ToString(value.Bottom) + ")";
                return true;
            }
        }
        #endregion
    }
}
