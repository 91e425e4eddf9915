/*
 * Holds three text values as a data contract with change tracking. Each setter ignores a value
 * equal to the current one, sets IsChanged and raises PropertyChanged. AcceptChanges clears the
 * flag once the values count as saved.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.KOLD.ExtensionsForCards
{
    /// <summary>
    /// An empty Namespace keeps the serialized element names free of a contract namespace.
    /// </summary>
    [DataContract(Name = "KOLDExtensionCardsData", Namespace = "")]
    public class KOLDExtensionCardsData : INotifyPropertyChanged, IExtensionCardData
    {
        private string simpleWords;
        private string simpleSequence;
        private string otherSequence;
        private bool isChanged;

        [DataMember]
        public string SimpleWords
        {
            get
            {
                return simpleWords;
            }
            set
            {
                // Ordinal comparison treats null and null as equal, but null and "" as different,
                // so the second case marks the data changed.
                if (string.Equals(simpleWords, value, StringComparison.Ordinal))
                {
                    return;
                }
                simpleWords = value;
                IsChanged = true;
                OnPropertyChanged(nameof(SimpleWords));
            }
        }
        [DataMember]
        public string SimpleSequence
        {
            get
            {
                return simpleSequence;
            }
            set
            {
                if (string.Equals(simpleSequence, value, StringComparison.Ordinal))
                {
                    return;
                }
                simpleSequence = value;
                IsChanged = true;
                OnPropertyChanged(nameof(SimpleSequence));
            }
        }
        [DataMember]
        public string OtherSequence
        {
            get
            {
                return otherSequence;
            }
            set
            {
                if (string.Equals(otherSequence, value, StringComparison.Ordinal))
                {
                    return;
                }
                otherSequence = value;
                IsChanged = true;
                OnPropertyChanged(nameof(OtherSequence));
            }
        }

        /// <summary>
        /// IsChanged is not a DataMember, so it is never serialized. It is raised by any setter
        /// whose value differs.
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the flag is reset; the stored values stay as they are.
        /// </summary>
        public void AcceptChanges()
        {
            IsChanged = false;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
