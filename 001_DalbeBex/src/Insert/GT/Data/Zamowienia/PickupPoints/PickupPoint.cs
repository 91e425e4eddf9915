using DalbeBex.Common;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;
using Newtonsoft.Json.Linq;
using System.Xml;

namespace DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints
{

    /// <summary>
    /// Przetwarz dane dostawy paczkomatowej. Wykrywam paczkomaty Inpost jak i poczty polskiej.
    /// </summary>
    public class PickupPoint
    {

        /// <summary>
        /// Ładuje dane punktu przyjazdowego z Porównywarka XML.
        /// </summary>
        public static IPickupPoint LoadFromXml(XmlNode xmlNode, string nodeName)
        {
            // A null node or a missing child yields null.
            dynamic? jsonData = xmlNode?[nodeName];
            if (jsonData != null)
            {
                // InnerText is a string, so the string overload parses it.
                return LoadFromJson(jsonData.InnerText);
            }
            return null!;
        }

        /// <summary>
        /// Ładuj dane punktu przyjazdowego z Porównywarka JSON
        /// </summary>
        public static IPickupPoint LoadFromJson(JObject json)
        {
            try
            {
                // Key order decides the type: a JSON with both "name" and "pni" is treated as
                // Inpost.
                if (json.ContainsKey("name"))
                    return new Inpost() { PointId = json["name"].ToString() };
                if (json.ContainsKey("pni"))
                    return new Pocztex { PointId = json["pni"].ToString() };
                // Returns null for unrecognised data or any error instead of throwing; callers
                // must check.
                return null!;
            }
            catch
            {
                return null!;
            }
        }

        /// <summary>
        /// Ładuj dane punktu przyjazdowego z Porównywarka JSON
        /// </summary>
        public static IPickupPoint LoadFromJson(string json)
        {
            try
            {
                // Invalid JSON gives null rather than an exception.
                return LoadFromJson(JObject.Parse(json));
            }
            catch
            {
                return null!;
            }
        }
    }
}
