/*
 * Reads an XElement attribute by name, returning "" both when the attribute is absent and when its
 * value is empty.
 */
using System;
using System.Xml.Linq;
namespace CSharpClasses.Common.Xml
{
    public class XmlFunction
    {
        public static string GetAttributeValue(XElement xElem, string key, bool logIfEmpty = false)
        {
            var attr = xElem.Attribute(key);
            if (attr == null) return "";
            string str = attr.Value;
            if (str.Length == 0) return "";
            return str;
        }
    }
}
