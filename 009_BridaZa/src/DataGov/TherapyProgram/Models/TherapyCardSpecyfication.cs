using System.Collections.ObjectModel;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using Prism.Mvvm;

namespace BridaZa.DataGov.TherapyProgram.Models
{
    /// <summary>
    /// One therapy card of a programme: the sphere, age level and category of the study's failed
    /// attempts it works on, those attempts, and the programme's attempt (Proba) the card follows.
    /// </summary>
    public class TherapyCardSpecyfication : BindableBase
    {
        private string _sphereType;
        private string _codeAge;
        private int _idCategory;
        private TherapyProgramProba _proba;

        public string SphereType { get => _sphereType; set => SetProperty(ref _sphereType, value); }

        /// <summary>
        /// The age level's code, e.g. MSC_2 or RZ_3_4, as the detailed goals name it in IdAge.
        /// </summary>
        public string CodeAge { get => _codeAge; set => SetProperty(ref _codeAge, value); }

        public int IdCategory { get => _idCategory; set => SetProperty(ref _idCategory, value); }

        public TherapyProgramProba Proba { get => _proba; set => SetProperty(ref _proba, value); }

        /// <summary>
        /// The study's attempts (e.g. "A3") the card was made from.
        /// </summary>
        public ObservableCollection<string> Attempts { get; } = new ObservableCollection<string>();
    }
}
