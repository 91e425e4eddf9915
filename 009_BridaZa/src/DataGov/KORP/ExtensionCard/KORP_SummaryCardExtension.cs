using System.ComponentModel;
using System.Runtime.Serialization;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.KORP.ExtensionCard
{
    /// <summary>
    /// The sentences the profile card (KORP-P) writes from the study's results, kept with the card as
    /// its extension data: the spheres of high results (ASWR), of results right for the age (ASPR),
    /// one level below (ASORLF) and further below (ASORSF). Card PD offers them beside its own fields.
    /// </summary>
    [DataContract]
    public class KORP_SummaryCardExtension : INotifyPropertyChanged, IExtensionCardData
    {
        private string aswr;
        private string aspr;
        private string asorlf;
        private string asorsf;

        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember] public string ASWR { get => aswr; set => Set(ref aswr, value, nameof(ASWR)); }
        [DataMember] public string ASPR { get => aspr; set => Set(ref aspr, value, nameof(ASPR)); }
        [DataMember] public string ASORLF { get => asorlf; set => Set(ref asorlf, value, nameof(ASORLF)); }
        [DataMember] public string ASORSF { get => asorsf; set => Set(ref asorsf, value, nameof(ASORSF)); }

        public bool IsChanged { get; private set; }

        public void AcceptChanges() => IsChanged = false;

        private void Set(ref string field, string value, string name)
        {
            if (string.Equals(field, value))
                return;
            field = value;
            IsChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
