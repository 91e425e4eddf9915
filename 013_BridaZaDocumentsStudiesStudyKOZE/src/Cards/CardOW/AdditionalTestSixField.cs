using System.ComponentModel;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW
{
    /// <summary>
    /// The additional (sixth) attempt of a sphere on the KOZE-OW card: its mark and its note, kept
    /// in the sphere's row (A6_result, A6_notes); changed until the card is saved.
    /// </summary>
    public class AdditionalTestSixField : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Level Level { get; set; }
        public string Sphere => Level?.FindParent<Sphere>()?.Type;
        public bool IsChanged { get; private set; }

        public string Result
        {
            get => Get("A6_result");
            set => Set("A6_result", value, nameof(Result));
        }

        public string Notes
        {
            get => Get("A6_notes");
            set => Set("A6_notes", value, nameof(Notes));
        }

        public void AcceptChanged() => IsChanged = false;

        private string Get(string column) => Level?.DataRowView?[column] as string;

        private void Set(string column, string value, string name)
        {
            if (Level?.DataRowView == null || Get(column) == value)
                return;
            Level.DataRowView[column] = value;
            IsChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
