/*
 * XML-serialized category: catId and title attributes, plus grId naming its group, left at -1 when
 * absent.
 */
using System;
using System.Xml.Serialization;

namespace BridaZa.DataGov.KORP.Structure
{
    [Serializable]
    public class KorpCategory
    {
        [XmlAttribute("catId")]
        public Int32 catId { get; set; }

        [XmlAttribute("title")]
        public string title { get; set; }

        [XmlAttribute("grId")]
        public Int32 grId { get; set; } = -1;
    }
}
