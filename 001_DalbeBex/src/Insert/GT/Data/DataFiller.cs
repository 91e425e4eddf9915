/*
 * Helpers that fill objects from name/value data. Dictionary entries are written by reflection to
 * the property their key names, empty string values can be dropped first, and XML child elements
 * are read as booleans. Every dictionary overload funnels through SetPropertyValue.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace DalbeBex.Insert.GT.Data
{
    public class DataFiller
    {

        /// <summary>
        /// Sets the property by name at runtime; a missing property or an incompatible value makes
        /// the reflection call throw.
        /// </summary>
        protected static void SetPropertyValue(object obj, string propertyName, object propertyValue)
        {
            obj.GetType().InvokeMember(
                      propertyName,
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      obj,
                      new object[] { propertyValue });
        }
       
        /// <summary>
        /// A SortedDictionary binds here rather than to the IDictionary overload, and its
        /// properties are set in sorted key order.
        /// </summary>
        protected static void SetDataToSubiektObject(object subiektObject, SortedDictionary<string, object> doKonO)
        {
            foreach (KeyValuePair<string, object> parameter in doKonO)
                SetPropertyValue(subiektObject, parameter.Key, parameter.Value);
        }

        protected static void SetDataToSubiektObject(object subiektObject, IDictionary<string, object> doKonO)
        {
            foreach (KeyValuePair<string, object> parameter in doKonO)
                SetPropertyValue(subiektObject, parameter.Key, parameter.Value);
        }

        protected static void SetDataToSubiektObject(object subiektObject, IDictionary<string, string> doKonO)
        {
            foreach (KeyValuePair<string, string> parameter in doKonO)
                SetPropertyValue(subiektObject, parameter.Key, parameter.Value);
        }

        protected static void RemoveEmptyValues(IDictionary<string,string> dict)
        {
            // Keys are gathered first because removing entries while enumerating the dictionary
            // would throw.
            var itemsToRemove = new List<string>();
            foreach (var item in dict)
            {
                // Only null or "" is removed; whitespace-only values are kept.
                if (string.IsNullOrEmpty(item.Value))
                {
                    itemsToRemove.Add(item.Key);
                }
            }
            foreach (var item in itemsToRemove)
            {
                dict.Remove(item);
            }
        }
        protected void ParseFillBoolean(XmlNode node, string nodeName, out bool parseResult)
        {
            string boolString = node[nodeName].InnerXml;

            // Empty or whitespace content counts as false; otherwise bool.TryParse accepts "True"
            // or " false " but not "1", which throws.
            if (string.IsNullOrWhiteSpace(boolString))
            {
                parseResult = false;
                return;
            }

            if(!bool.TryParse(boolString, out parseResult)) throw new Exception("Błąd przy konwersji " + nodeName);
        }
    }
}
