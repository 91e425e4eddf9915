/*
 * Lets the user choose whether a study follows the group or the individual path, and stores that
 * choice as an integer string in the study's Parameters under the key "StudyType". Both commands
 * route to SetStudyType. It writes the value, turns off CanChangePath, makes every card of the
 * study visible on its tab and refreshes the current card. BeforeShowEvent builds its view only
 * for newly created documents. It picks the choice view or the already-chosen view from the stored
 * value, and PathName turns that value into a display label.
 */
using BridaZa.DataGov.KOGS.Views;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.DataGov.KOGS.Parts
{
    class KartaBadaniaSelectPath : KartaBadania
    {
        private bool _canChangePath;
        private ICommand _setPathGroupCommand;
        private ICommand _setPathIndividualCommand;

        public ICommand SetPathGroupCommand
        {
            get => _setPathGroupCommand;
            private set
            {
                if (object.Equals(_setPathGroupCommand, value))
                    return;
                _setPathGroupCommand = value;
                this.OnPropertyChanged(nameof(SetPathGroupCommand));
            }
        }

        public ICommand SetPathIndividualCommand
        {
            get => _setPathIndividualCommand;
            private set
            {
                if (object.Equals(_setPathIndividualCommand, value))
                    return;
                _setPathIndividualCommand = value;
                this.OnPropertyChanged(nameof(SetPathIndividualCommand));
            }
        }

        /// <summary>
        /// Starts false, so SetStudyType accepts the first choice only while no type is stored. The
        /// internal setter lets code in the same assembly reopen the choice.
        /// </summary>
        public bool CanChangePath { get => _canChangePath;
            internal set
            {
                if (_canChangePath == value) return;
                SetProperty(ref _canChangePath, value, nameof(CanChangePath));
            }
        }

        string STUDY_TYPE = "StudyType";
        public KartaBadaniaSelectPath(BadanieViewModel badanie) : base(badanie, "Path", DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtCardChoicePathTitle"), 0) 
        {
            SetPathGroupCommand = new DelegateCommand(() => SetStudyType(EnumKOGSStudyType.Group));
            SetPathIndividualCommand = new DelegateCommand(() => SetStudyType(EnumKOGSStudyType.Individual));
        }

        public EnumKOGSStudyType StudyType
        {
            // A missing key reads as None. Otherwise the stored text is parsed with int.Parse,
            // which throws on non-numeric text, and mapped to the enum member with that number.
            get => 
                !Badanie.Parameters.ContainsKey(STUDY_TYPE) ? EnumKOGSStudyType.None:
                (EnumKOGSStudyType)Enum.ToObject(typeof(EnumKOGSStudyType), int.Parse(Badanie.Parameters[STUDY_TYPE]));
            
            private set
            {
                // Returning early on an unchanged value avoids rewriting the parameter and raising
                // notifications for nothing.
                if (StudyType == value)
                    return;
                if (!Badanie.Parameters.ContainsKey(STUDY_TYPE))
                    Badanie.Parameters.Add(STUDY_TYPE, ((int)value).ToString());
                else
                    Badanie.Parameters[STUDY_TYPE] = ((int)value).ToString();
                // PathName is derived from StudyType, so bindings to it must be told to re-read.
                RaisePropertyChanged(nameof(PathName));
                this.OnPropertyChanged(nameof(StudyType));
            }
        }

        public void SetStudyType(EnumKOGSStudyType type)
        {
            // Once a type is stored and changing is locked, further command calls are ignored.
            if (!CanChangePath && StudyType != EnumKOGSStudyType.None)
                return;
            StudyType = type;
            CanChangePath = false;
            // Cards are made visible only after a path is chosen, so the rest of the study opens
            // up at this point.
            foreach (KartaBadania kb in Badanie.KartyBadania)
                kb.VisibleOnTab = Visibility.Visible;
            Badanie.RefreshCurrentKartaBadania();
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if(Badanie.OpenMode == Stuff.General.Documents.DocumentOpenMode.New)
            {
                // No stored type shows the choice screen; any stored type shows the screen for the
                // chosen path.
                if (StudyType == EnumKOGSStudyType.None)
                    BadanieContent = new KOGS_SelectPathChoice
                    {
                        DataContext = this
                    };
                else
                    BadanieContent = new KOGS_SelectPathChoiced
                    {
                        DataContext = this
                    };
                return BadanieContent;
            }
            // Documents opened in any other mode get no content from this card.
            return null;
        }

        /// <summary>
        /// The fallback label covers None and any value without its own branch.
        /// </summary>
        public string PathName => StudyType switch
        {
            EnumKOGSStudyType.Individual => "Diagnoza indywidualna",
            EnumKOGSStudyType.Group => "Diagnoza grupowa",
            _ => "Diagnoza nieokreślona"
        };

    }
}
