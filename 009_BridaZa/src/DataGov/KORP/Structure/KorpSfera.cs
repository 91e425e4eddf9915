/*
 * Represents one developmental sphere read from XML: a one-character type, a title, lists of
 * groups and categories, and its stages of ability. Every setter skips equal values and raises
 * PropertyChanged. When a stage collection is assigned, a handler is attached so stages added
 * later receive this sphere's type and a back reference, and removed stages lose it; GetAbility
 * applies the type to a found stage that lacks it. Save and Load convert the whole object to and
 * from XML, with Load reading through the WPF application's resource lookup.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using CSharpClasses.Common.Xml;
using System.IO;
using System.Windows;

namespace BridaZa.DataGov.KORP.Structure
{    
    /// <summary>
    ///  Dziedzina rozwoju dziecka - KORP-A
    /// </summary>
    [Serializable]
    [XmlRoot("Sfera")]
    public class KorpSfera : INotifyPropertyChanged
    {        

        private string typeStr;
        /// <summary>
        ///  Typ sfery
        /// </summary>
        [XmlAttribute("type")]
        public string TypeStr
        {
            get { return typeStr; }
            set 
            {
                // Ordinal comparison, so a value differing only in case counts as a change.
                // Listeners of both Type and TypeStr are notified, since Type is derived from this
                // string.
                if (String.Equals(typeStr, value, StringComparison.Ordinal))
                    return;

                typeStr = value;
                OnPropertyChanged("Type");
                OnPropertyChanged("TypeStr");
            }
        }

        /// <summary>
        /// Typ sfery
        /// </summary>
        [XmlIgnore]
        public char Type
        {
            // Convert.ToChar requires a string of exactly one character, so reading Type fails
            // while TypeStr is null or of any other length.
            get { return Convert.ToChar(TypeStr); }
            set
            {
                // The null check comes first so the getter above is not run before any type is
                // set.
                if (TypeStr != null && Type == value)
                    return;

                TypeStr = value.ToString();
                OnPropertyChanged("Type");
            }
        }

        private string title;
        /// <summary>
        ///  Tytuł sfery
        /// </summary>
        [XmlAttribute("title")]
        public string Title 
        {
            get { return title; }
            set
            {
                if (String.Equals(title, value, StringComparison.Ordinal))
                    return;

                title = value;
                OnPropertyChanged("Title");
            }
        }

        private ObservableCollection<Group> groups;
        /// <summary>
        ///  Nazwa grup prób
        /// </summary>
        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public ObservableCollection<Group> Groups
        {
            get { return groups; }
            set
            {
                if (Object.Equals(groups, value))
                    return;

                groups = value;
                OnPropertyChanged("Groups");
            }
        }

        private ObservableCollection<KorpCategory> categories;
        /// <summary>
        ///  Tytuły kategorii prób
        /// </summary>
        [XmlArray("Categories")]
        [XmlArrayItem("Category")]
        public ObservableCollection<KorpCategory> Categories
        {
            get { return categories; }
            set
            {
                if (Object.Equals(categories, value))
                    return;

                categories = value;
                OnPropertyChanged("Categories");
            }
        }

        private ObservableCollection<KorpAbility> ability;
        /// <summary>
        ///  Etapy nabywania umiejętności
        /// </summary>
        [XmlElement("stage")]
        public ObservableCollection<KorpAbility> Ability
        {
            get { return ability; }
            set
            {
                if (Object.Equals(ability, value))
                    return;

                // After assigning, the new collection gets the CollectionChanged handler; stages
                // already inside it are not passed through that handler.
                ability = value;

                // do powiadomienia
                OnAbilityChanged();

                OnPropertyChanged("Ability");
            }
        }

        #region Metody
        private void OnAbilityChanged()
        {
            this.Ability.CollectionChanged += Ability_CollectionChanged;
        }

        /// <summary>
        /// Zwraca wiek o wskazanej zawartości
        /// </summary>        
        public KorpAbility GetAbility(string age, Int32 version = -1)
        {
            // Returns the first stage whose Age string matches exactly, or null; a matching stage
            // whose Sfera differs from this Type is updated through SetData(null, Type) before it
            // is returned.
            foreach (KorpAbility singleAbility in this.Ability)
            {
                if (singleAbility.Age == age)
                {
                    if (singleAbility.Sfera != this.Type)
                        singleAbility.SetData(null, this.Type);

                    return singleAbility;
                }
            }

            return null;
        }
        #endregion

        public KorpSfera()
        {
        }

        public KorpSfera(char type)
        {
            // Setting Type stores it as a one-character TypeStr.
            this.Type = type;
        }        

        /// <summary>
        /// Each added stage gets this Type and this object as Parent, and each removed one has
        /// Parent cleared. A Reset notice from Clear carries no old items, so cleared stages keep
        /// their Parent.
        /// </summary>
        void Ability_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (KorpAbility item in e.NewItems)
                {
                    item.Sfera = this.Type;
                    item.Parent = this;
                }
            }

            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                    ((KorpAbility)item).Parent = null;
        }

        public static void Save(KorpSfera sfera, string filename)
        {
            String xml = XmlSerialize.SerializeToString(sfera);
            // StreamWriter on a path overwrites any existing file; WriteLine adds a line break
            // after the XML.
            using (StreamWriter sw = new StreamWriter(filename))
            {
                sw.WriteLine(xml);
            }
        }

        public static KorpSfera Load(Uri uri)
        {
            // The URI must be one Application.GetResourceStream can resolve, such as a pack URI to
            // an application resource.
            return XmlSerialize.Deserialize<KorpSfera>(Application.GetResourceStream(uri).Stream);
        }

        public static KorpSfera Load(string filename)
        {
            // The string is parsed as an absolute URI, so a relative path throws.
            return Load(new Uri(filename, UriKind.Absolute));
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Keeps handlers out of binary serialization of this [Serializable] class.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
