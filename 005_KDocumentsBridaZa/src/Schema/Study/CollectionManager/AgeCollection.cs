/*
 * Reads an XML list of Age elements under an Ages root into this class and steps through that list
 * by code name. LoadAges returns only the list, or null when the root does not deserialize to this
 * type. Load returns the whole object so that GetNextAge and GetLastAge can be called on it. Each
 * of those two finds the first entry whose AgeCodeName matches and returns its neighbour in list
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.Study.CollectionManager
{
    [XmlRoot("Ages")]
    public class AgeCollection
    {
        [XmlElement("Age")]
        public List<Age> Ages { get; set; }
        public static List<Age> LoadAges(Stream stream)
        {
            var serializer = new XmlSerializer(typeof(AgeCollection));
            var col = serializer.Deserialize(stream) as AgeCollection;

            return col?.Ages;
        }
        public static AgeCollection Load(Stream stream)
        {
            var serializer = new XmlSerializer(typeof(AgeCollection));
            var col = serializer.Deserialize(stream) as AgeCollection;

            return col;
        }

        /// <summary>
        /// Returns the entry after the first match, or null when the code is absent or belongs to
        /// the last entry; for codes A, B, C, "B" gives C and "C" gives null.
        /// </summary>
        public Age GetNextAge(string currentAgeCode)
        {
            var age = Ages.FirstOrDefault(x => x.AgeCodeName == currentAgeCode);
            if (age == null)
                return null;

            var index = Ages.IndexOf(age);
            if(index >= 0 && index + 1 < Ages.Count)
            {
                return Ages[index + 1];
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetNextAge: "B" gives A, while "A" (index 0) or an unknown code gives null.
        /// </summary>
        public Age GetLastAge(string currentAgeCode)
        {
            var age = Ages.FirstOrDefault(x => x.AgeCodeName == currentAgeCode);
            if (age == null)
                return null;

            var index = Ages.IndexOf(age);
            if(index > 0)
            {
                return Ages[index - 1];
            }
            return null;
        }

        public static void Save()
        {


        }
    }
}
