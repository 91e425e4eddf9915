/*
 * Describes one test inside a level: XML attributes for ids, position and descriptive text, plus
 * the computed values Attempt and Result. Attempt joins the grandparent sphere's Type with GrId to
 * form a column key, and Result reads that column from the parent level's DataRowView. Both
 * therefore depend on the Parent chain and are re-announced whenever GrId or Parent changes, or
 * when the sphere calls RaiseChanged. No setter here marks the test changed; IsChanged moves only
 * through its internal setter and, when it becomes true, propagates up to the parent level.
 */
using DalbeBex.Helper;
using DalbeBex.MVVM;
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Resources;
using System.Collections.Generic;

namespace KDocuments.BridaZa.Schema.Study
{
    public class Test : INotifyPropertyChanged
    {

        private int _GrId;
        [XmlAttribute]
        public int GrId
        {
            get
            {
                return _GrId;
            }

            set
            {
                if (_GrId == value)
                    return;

                _GrId = value;
                // Attempt and Result are both derived from GrId, so they are refreshed along with
                // it.
                OnPropertyChanged("Attempt");
                OnPropertyChanged("Result");
                OnPropertyChanged("GrId");
            }
        }

        [XmlIgnore]
        public static List<string> Rodzaj = new List<string>() { "Z", "O", "O W*", "W" };
        private int _CatId;
        [XmlAttribute]
        public int CatId
        {
            get
            {
                return _CatId;
            }

            set
            {
                if (_CatId == value)
                    return;

                _CatId = value;
                OnPropertyChanged("CatId");
            }
        }


        private string _Pos;
        [XmlAttribute]
        public string Pos
        {
            get
            {
                return _Pos;
            }

            set
            {
                if (string.Equals(_Pos, value, StringComparison.Ordinal))
                    return;

                _Pos = value;
                OnPropertyChanged("Pos");
            }
        }

        /// <summary>
        /// Read-only, so XmlSerializer skips it. Each missing link in the Parent, sphere and Type
        /// chain falls back to GrId alone: with GrId 5 and sphere Type "B" it gives "B5", and a
        /// detached test gives "5".
        /// </summary>
        public string Attempt
        {
            get
            {
                if (Parent == null)
                    return GrId.ToString();

                if (Parent.Parent == null)
                    return GrId.ToString();

                if (Parent.Parent.Type == null)
                    return GrId.ToString();

                return Parent.Parent.Type + GrId.ToString();
            }
        }


        private string _AttemptType;
        [XmlAttribute]
        public string AttemptType
        {
            get
            {
                return _AttemptType;
            }

            set
            {
                if (string.Equals(_AttemptType, value, StringComparison.Ordinal))
                    return;

                _AttemptType = value;
                OnPropertyChanged("AttemptType");
            }
        }


        private string _Description;
        [XmlAttribute]
        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                if (string.Equals(_Description, value, StringComparison.Ordinal))
                    return;

                _Description = value;
                OnPropertyChanged("Description");
            }
        }


        private string _Attention;
        [XmlAttribute]
        public string Attention
        {
            get
            {
                return _Attention;
            }

            set
            {
                if (string.Equals(_Attention, value, StringComparison.Ordinal))
                    return;

                _Attention = value;
                OnPropertyChanged("Attention");
            }
        }


        private string _Tools;
        [XmlAttribute]
        public string Tools
        {
            get
            {
                return _Tools;
            }

            set
            {
                if (string.Equals(_Tools, value, StringComparison.Ordinal))
                    return;

                _Tools = value;
                OnPropertyChanged("Tools");
            }
        }


        private string _Perform;
        [XmlAttribute]
        public string Perform
        {
            get
            {
                return _Perform;
            }

            set
            {
                if (string.Equals(_Perform, value, StringComparison.Ordinal))
                    return;

                _Perform = value;
                OnPropertyChanged("Perform");
            }
        }


        private string _Rating;
        [XmlAttribute]
        public string Rating
        {
            get
            {
                return _Rating;
            }

            set
            {
                if (string.Equals(_Rating, value, StringComparison.Ordinal))
                    return;

                _Rating = value;
                OnPropertyChanged("Rating");
            }
        }


        private string _Position;
        [XmlAttribute]
        public string Position
        {
            get
            {
                return _Position;
            }

            set
            {
                if (string.Equals(_Position, value, StringComparison.Ordinal))
                    return;

                _Position = value;
                OnPropertyChanged("Position");
            }
        }

        private bool _ToDelete;
        [XmlIgnore]
        public bool ToDelete
        {
            get
            {
                return _ToDelete;
            }

            set
            {
                if (_ToDelete == value)
                    return;

                _ToDelete = value;
                OnPropertyChanged("ToDelete");
            }
        }

        private Level _Parent;
        [XmlIgnore]
        public Level Parent
        {
            get
            {
                return _Parent;
            }

            // Internal, so only code in this assembly can attach a test. Attempt and Result both
            // read through Parent, which is why they are announced here.
            internal set
            {
                if (Object.Equals(_Parent, value))
                    return;

                _Parent = value;
                OnPropertyChanged("Attempt");
                OnPropertyChanged("Result");
                OnPropertyChanged("Parent");
            }
        }


        [XmlIgnore]
        public string Result
        {
            get
            {
                // Looks up the column named by Attempt on the parent level's row; a detached test,
                // a value that is not a string, or a blank string all yield null, so callers see
                // either real text or null.
                var val = Parent?.DataRowView[Attempt] as string;
                if (string.IsNullOrWhiteSpace(val))
                    return null;

                return val;
            }
        }

        private bool _IsChanged;
        [XmlIgnore]
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }

            // Internal, so code outside this assembly can read the flag but cannot change it.
            internal set
            {
                if (_IsChanged == value)
                    return;

                _IsChanged = value;
                this.OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// Only true is passed up to the parent level; clearing the flag does nothing further
        /// because a test holds no children.
        /// </summary>
        private void OnIsChangedChanged()
        {
            if (IsChanged == true)
            {
                if (Parent != null)
                    Parent.IsChanged = IsChanged;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Internal hook through which Sphere.OnTypeChanged announces Attempt; it raises the event
        /// directly and so bypasses any override of OnPropertyChanged.
        /// </summary>
        internal void RaiseChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Virtual, so a subclass can intercept notifications raised by the setters, though not
        /// those sent through RaiseChanged.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
