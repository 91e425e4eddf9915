/*
 * XML-serialized group whose id and title are read from attributes.
 */
using System;
using System.Xml.Serialization;

namespace BridaZa.DataGov.KORP.Structure
{
    [Serializable]
    public class Group
    {
        [XmlAttribute("id")]
        public Int32 id { get; set; }
        [XmlAttribute("title")]
        public string title { get; set; }
    }
}
