/*
 * Keeps the profile card's comment for its extension row and tracks whether it changed since
 * AcceptChanges last cleared the flag.
 */
using System.Runtime.Serialization;
using BridaZa.Documents.General.Interface;
using Prism.Mvvm;

namespace BridaZa.DataGov.TherapyProgram.KartaTerapiiProfiles
{
    /// <summary>
    /// What the profile card keeps in its extension row: the therapist's comment.
    /// </summary>
    [DataContract]
    public class KartaTerapiiProfileExtensionData : BindableBase, IExtensionCardData
    {
        private string _comment;

        [DataMember]
        public string Comment
        {
            get => _comment;
            set
            {
                // SetProperty returns false for an equal value, so setting the same comment again
                // leaves IsChanged as it was.
                if (SetProperty(ref _comment, value))
                    IsChanged = true;
            }
        }

        public bool IsChanged { get; private set; }

        public void AcceptChanges()
        {
            IsChanged = false;
        }
    }
}
