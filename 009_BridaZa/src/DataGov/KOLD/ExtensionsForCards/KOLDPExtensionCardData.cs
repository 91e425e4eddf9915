/*
 * Holds six nullable integers, U1 to U6, and a nullable Specialist value as a data contract with
 * change tracking. Every setter follows the same pattern: an equal value is ignored, and a
 * different one is stored, sets IsChanged and raises PropertyChanged for that property.
 * AcceptChanges clears the flag without touching the values.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.KOLD.ExtensionsForCards
{
    [DataContract(Name = "KOLDPExtensionCardData", Namespace = "")]
    public class KOLDPExtensionCardData : INotifyPropertyChanged, IExtensionCardData
    {
        /// <summary>
        /// Null means no value has been entered; it stays distinct from zero throughout.
        /// </summary>
        private int? u1;
        private int? u2;
        private int? u3;
        private int? u4;
        private int? u5;
        private int? u6;
        private int? specialist;
        private bool isChanged;

        [DataMember]
        public int? U1
        {
            get { return u1; }
            set
            {
                // Nullable.Equals treats two nulls as equal, while null and 0 differ. So setting
                // null to 0 marks a change, and setting null to null does not.
                if (Nullable.Equals(u1, value))
                {
                    return;
                }

                u1 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U1));
            }
       }
        [DataMember]
        public int? U2
        {
            get { return u2; }
            set
            {
                if (Nullable.Equals(u2, value))
                {
                    return;
                }

                u2 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U2));
            }
        }
        [DataMember]
        public int? U3
        {
            get { return u3; }
            set
            {
                if (Nullable.Equals(u3, value))
                {
                    return;
                }

                u3 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U3));
            }
        }
        [DataMember]
        public int? U4
        {
            get { return u4; }
            set
            {
                if (Nullable.Equals(u4, value))
                {
                    return;
                }

                u4 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U4));
            }
        }
        [DataMember]
        public int? U5
        {
            get { return u5; }
            set
            {
                if (Nullable.Equals(u5, value))
                {
                    return;
                }

                u5 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U5));
            }
        }
        [DataMember]
        public int? U6
        {
            get { return u6; }
            set
            {
                if (Nullable.Equals(u6, value))
                {
                    return;
                }

                u6 = value;
                IsChanged = true;
                OnPropertyChanged(nameof(U6));
            }
        }
        /// <summary>
        /// Same pattern as U1 to U6: a differing value sets IsChanged and notifies.
        /// </summary>
        [DataMember]
        public int? Specialist
        {
            get { return specialist; }
            set
            {
                if (Nullable.Equals(specialist, value))
                {
                    return;
                }

                specialist = value;
                IsChanged = true;
                OnPropertyChanged(nameof(Specialist));
            }
        }

        /// <summary>
        /// Not a DataMember, so it is not written out. It becomes true after the first differing
        /// assignment to any member above and stays true until AcceptChanges.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return isChanged;
            }
            set
            {
                if (isChanged == value)
                {
                    return;
                }
                isChanged = value;
                OnPropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Listeners receive one notification for the changed property and, when the flag flips, a
        /// second one for IsChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resets only the flag; it raises PropertyChanged for IsChanged only when the flag was
        /// true.
        /// </summary>
        public void AcceptChanges()
        {
            IsChanged = false;
        }
    }
}
