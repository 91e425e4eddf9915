/*
 * XML-serializable dictionary types for the therapy plan: age entries that raise change
 * notifications, plain categories and category groups, and a root that holds the three lists.
 * Ages, Groups and Categories are public fields, each written as a wrapper element with one child
 * element per item. The root and each age entry can point back to the owning plan, and
 * OnParentChanged copies the root's plan reference onto every age.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;


namespace BridaZa.DataGov.PlanTerapii.Structure.XmlStructDict
{
    [Serializable]
    public class XmlDictAge : INotifyPropertyChanged
    {
        [XmlAttribute("IdAge")]
        public string IdAge
        {
            get { return _IdAge; }
            set
            {
                // Writing an equal string, compared ordinally, raises no notification; Title and
                // Value follow the same rule.
                if (string.Equals(_IdAge, value, StringComparison.Ordinal)) return;
                _IdAge = value;
                OnPropertyChanged("IdAge");
            }
        }
        private string _IdAge;
        
        [XmlAttribute("Title")]
        public string Title
        {
            get { return _Title; }
            set
            {
                if (string.Equals(_Title, value, StringComparison.Ordinal)) return;
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        private string _Title;
        
        [XmlAttribute("Value")]
        public string Value 
        {
            get { return _Value; }
            set
            {
                if (string.Equals(_Value, value, StringComparison.Ordinal)) return;
                _Value = value;
                OnPropertyChanged("Value");
            }
        }
        private string _Value;

        [XmlIgnore]
        internal PlanTerapii PlanTerapii { get; set; }

        public XmlDictAge()
        {

        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    public class XmlDictCategory
    {
        /// <summary>
        /// Stored as XML attributes, unlike XmlDictCatGroup, whose values are child elements.
        /// </summary>
        [XmlAttribute("IdCat")]
        public int IdCat { get; set; }

        [XmlAttribute("Title")]
        public string Title { get; set; }
        
        [XmlAttribute("Description")]
        public string Description { get; set; }
    }

    [Serializable]
    public class XmlDictCatGroup
    {
        /// <summary>
        /// Written as child elements, so a group reads as nested IdGroup and Description elements.
        /// </summary>
        [XmlElement("IdGroup")]
        public int IdGroup { get; set; }
        
        [XmlElement("Description")]
        public string Description { get; set; }
    }

    [Serializable]
    public class XmlStructDictionary : INotifyPropertyChanged
    {
        [XmlArray("Ages"), XmlArrayItem("Age")]
        public ObservableCollection<XmlDictAge> Ages;

        [XmlArray("Groups"), XmlArrayItem("Group")]
        public ObservableCollection<XmlDictCatGroup> Groups;

        [XmlArray("Categories"), XmlArrayItem("Category")]
        public ObservableCollection<XmlDictCategory> Categories;

        [XmlIgnore]
        public bool IsChanged { get; internal set; }

        [XmlIgnore]
        internal PlanTerapii PlanTerapii { get; set; }

        void OnParentChanged()
        {
            // Each age gets the dictionary's plan reference, null included.
            foreach (var item in this.Ages) item.PlanTerapii = this.PlanTerapii;
        }

        public XmlStructDictionary()
        {
            
        }


        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
