/*
 * Lets the user pick a study path and stores it in the study's parameter object. Two commands set
 * the type to group or individual. Once a path is chosen, further changes are blocked until
 * CanChangePath is set to true again. Choosing a path also makes every card of the study visible
 * on its tab and refreshes the study's current card. The view shown depends on whether a path
 * exists and whether the study is open for editing.
 */
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General.Interface;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.KOGS.Versions
{
    /// <summary>
    /// Per-study holder for the chosen type, starting as Undefined, which the card reads as "no
    /// path chosen yet".
    /// </summary>
    class DocumentParameterKOGS_1 : IDocumentParameter
    {
        public EnumKOGSStudyType StudyType = EnumKOGSStudyType.Undefined;
    }

    class KartaBadaniaSelectPath : BridaZa.Documents.General.KartaBadania
    {
        bool canChangePath;
        System.Windows.Input.ICommand mSetPathGroupCommand;
        System.Windows.Input.ICommand mSetPathIndividualCommand;
        public System.Windows.Input.ICommand SetPathGroupCommand
        {
            get => mSetPathGroupCommand;
            private set
            {
                if (object.Equals(mSetPathGroupCommand, value))
                    return;
                mSetPathGroupCommand = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SetPathGroupCommand)));
            }
        }
        public System.Windows.Input.ICommand SetPathIndividualCommand
        {
            get => mSetPathIndividualCommand;
            private set
            {
                if (object.Equals(mSetPathIndividualCommand, value))
                    return;
                mSetPathIndividualCommand = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SetPathIndividualCommand)));
            }
        }
        public bool CanChangePath
        {
            get => canChangePath;
            internal set => SetProperty(ref canChangePath, value);
        }

        public KartaBadaniaSelectPath(BadanieViewModel badanie) : base(badanie, "Path", DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtCardChoicePathTitle"), 0)
        {
            SetPathGroupCommand = new Prism.Commands.DelegateCommand(() => 
            SetStudyType(EnumKOGSStudyType.Group));
            SetPathIndividualCommand = new Prism.Commands.DelegateCommand(() => 
            SetStudyType(EnumKOGSStudyType.Individual));
        }

        public EnumKOGSStudyType StudyType
        {
            // Read through the study's parameter on every access, so the card keeps no copy of its
            // own.
            get => Badanie.GetParameter<DocumentParameterKOGS_1>().StudyType;
            private set
            {
                if (StudyType == value) return;
                Badanie.GetParameter<DocumentParameterKOGS_1>().StudyType = value;
                // PathName has no backing field, so its change must be announced here.
                RaisePropertyChanged("PathName");
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(StudyType)));
            }
        }

        public void SetStudyType(EnumKOGSStudyType type)
        {
            // A type may be set when none exists yet or when CanChangePath is true. For example,
            // after choosing Group with the flag false, SetStudyType(Individual) returns with no
            // change.
            if (!CanChangePath && StudyType != EnumKOGSStudyType.Undefined) return;
            StudyType = type;
            // Locks the choice after a pick.
            CanChangePath = false;
            foreach(BridaZa.Documents.General.KartaBadania k in Badanie.KartyBadania)
            {
                k.VisibleOnTab = System.Windows.Visibility.Visible;
            }
            Badanie.RefreshCurrentKartaBadania();
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Badanie.OpenMode == Stuff.General.Documents.DocumentOpenMode.Edit)
            {
                // Undefined shows the choice view, and any set type shows the chosen-path view.
                // Both bind to this card.
                if (StudyType == EnumKOGSStudyType.Undefined)
                    BadanieContent = new BridaZa.DataGov.KOGS.Views.KOGS_SelectPathChoice() { DataContext = this };
                else
                    BadanieContent = new BridaZa.DataGov.KOGS.Views.KOGS_SelectPathChoiced() { DataContext = this };
                return BadanieContent;
            }
            // Outside edit mode a message is returned even when a path is set, and BadanieContent
            // is left as it was.
            return new BCC_MessageBox("Nie można określić ścieżki badania KOGS, ponieważ nie została ona określona oraz badanie nie jest otwarte w trybie edycji.");
        }

        public string PathName
        {
            get
            {
                switch (StudyType)
                {
                    case EnumKOGSStudyType.Individual: return "Diagnoza indywidualna";
                    case EnumKOGSStudyType.Group: return "Diagnoza grupowa";
                    // Covers Undefined and any value not listed above.
                    default: return "Diagnoza nieokreślona";
                }
            }
        }
    }
}
