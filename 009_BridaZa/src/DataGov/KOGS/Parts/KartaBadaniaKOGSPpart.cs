using System.Collections.ObjectModel;
using BridaZa.Documents.General;
using Prism.Mvvm;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// The results of one part of the school year shown on the profile card: the classification of
    /// each sphere (and, in the individual path, of its extension) and the laterality of hand, eye,
    /// ear and leg (0 right, 1 left, 2 crossed, -1 unknown) with the model they give.
    /// </summary>
    public class KartaBadaniaKOGSPpart : BindableBase
    {
        private int hand = -1, eye = -1, ear = -1, leg = -1, modelLat = -1;
        private ObservableCollection<string> results = new ObservableCollection<string>();
        private bool showExtendedResult;

        public KartaBadaniaKOGSPpart(KOGSStudyType studyType, KartaBadania kartaAB)
        {
            StudyType = studyType;
            KartaAB = kartaAB;
        }

        public KOGSStudyType StudyType { get; }
        public KartaBadania KartaAB { get; }

        /// <summary>
        /// The spring part shows the higher level of the results.
        /// </summary>
        public bool HasHightLevel { get; set; }

        public int Hand { get => hand; set => SetProperty(ref hand, value); }
        public int Eye { get => eye; set => SetProperty(ref eye, value); }
        public int Ear { get => ear; set => SetProperty(ref ear, value); }
        public int Leg { get => leg; set => SetProperty(ref leg, value); }
        public int ModelLat { get => modelLat; set => SetProperty(ref modelLat, value); }
        public ObservableCollection<string> Results { get => results; set => SetProperty(ref results, value); }
        public bool ShowExtendedResult { get => showExtendedResult; set => SetProperty(ref showExtendedResult, value); }
    }
}
