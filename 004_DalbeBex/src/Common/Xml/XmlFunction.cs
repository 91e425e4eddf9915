using System.Xml.Linq;

namespace DalbeBex.Common.Xml
{
    public class XmlFunction
    {
        /// <summary>
        /// Pobiera wartość atrybutu wskazanego w parametrze key ze znacznika będącego w parametrze xElem
        /// </summary>
        /// <param name="xElem">Element XML</param>
        /// <param name="key">Klucz atrybutu, którego wartość zwróci funkcja</param>
        /// <returns>Wartość atrybutu</returns>
        public static string GetAttributeValue(System.Xml.Linq.XElement xElem, string key, bool logIfEmpty = false)
        {
            XAttribute? attr = xElem.Attribute(key);
            if (attr == null)
            {
                return "";
            }

            string val = attr.Value;
            if (val.Length == 0)
            {
                return "";
            }

            return val;
        }
    }
}
