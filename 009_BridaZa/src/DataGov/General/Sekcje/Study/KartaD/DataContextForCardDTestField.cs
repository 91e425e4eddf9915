using System.ComponentModel;
using System.Data;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaD
{
    /// <summary>
    /// One attempt of a card D or PRE row: the attempt's definition, the row of results by age
    /// level it is marked in, and whether its mark may be changed.
    /// </summary>
    public class DataContextForCardDTestField : INotifyPropertyChanged
    {
        private bool isReadOnly;

        public event PropertyChangedEventHandler PropertyChanged;

        public Test Test { get; set; }
        public DataRowView DataRowView { get; set; }

        /// <summary>
        /// The mark is locked: the study is read only, or the row holds a passed attempt of an older age.
        /// </summary>
        public bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                if (isReadOnly == value)
                    return;
                isReadOnly = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsReadOnly)));
            }
        }
    }
}
