using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.Study
{
    /// <summary>
    /// Definicja Kategorii 
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Identyfikator Kategorii
        /// </summary>
        [XmlAttribute]
        public int CatId { get; set; }

        /// <summary>
        /// Tytul Kategorii
        /// </summary>
        [XmlAttribute]
        public string Title { get; set; }


        /// <summary>
        /// Pole oznaczone do usunięcia
        /// </summary>
        [XmlIgnore]
        public Boolean ToDelete { get; set; }
    }
}
