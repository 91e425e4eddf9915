/*
 * Provides one selectable path option on a path-choice card, with a title and a command that
 * switches the study to that path. Running the command marks the study busy. For a BadanieAC study
 * it then removes the study cards, records the path on the owning choice card, creates a secondary
 * card and refreshes the view controls. It then marks the study free again. Whether the command
 * may run is decided by BadanieACAnalysis.CanChoosePath from the study's open mode and its right
 * to edit results.
 */
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.DataGov.General.KartaBadaniaChoicePathElements
{
    public class KartaBadaniaChoicePathElementPath : BindableBase
    {
        private readonly KartaBadaniaChoicePath kartaBadaniaChoicePath;
        private readonly string title;
        private readonly Primitive.KartaPathType pathType;
        private ICommand setPathCommand;

        #region Properties

        public ICommand SetPathCommand
        {
            private set
            {
                if (Equals(setPathCommand, value)) return;
                setPathCommand = value;
                OnPropertyChanged(nameof(SetPathCommand));
            }
            get { return setPathCommand; }
        }        

        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// Joins the study type string and a path suffix with a separator, so a type string T gives
        /// "T‑A" for PathA and "T‑PRE" for PathPRE. Any other path type throws.
        /// </summary>
        public static string GetName(BridaZa.Documents.General.BadanieViewModel badanie, Primitive.KartaPathType kartaPathType)
        {
            string n = badanie.TypBadaniaString + "‑";
            switch (kartaPathType)
            {
                case Primitive.KartaPathType.PathA:
                    n += "A";
                    break;
                case Primitive.KartaPathType.PathPRE:
                    n += "PRE";
                    break;
                default:
                    throw new Exception("Typ ścieżki " + kartaPathType.ToString() + " nie jest obsługiwany.");
            }
            return n;
        }

        #endregion

        public KartaBadaniaChoicePathElementPath(KartaBadaniaChoicePath path, Primitive.KartaPathType kartaPathType)
        {
            this.kartaBadaniaChoicePath = path;
            pathType = kartaPathType;
            // The can-execute check reads the study's open mode and edit right each time it is
            // evaluated.
            SetPathCommand = new DalbeBex.MVVM.RelayCommand(SetPathExecute, CanSetPathExecute);            
            title = GetName(path.Badanie, kartaPathType);
        }

        private void SetPathExecute()
        {
            kartaBadaniaChoicePath.Badanie.BadanieBusySystem = BridaZa.Documents.General.BadanieBusySystem.Processing;
            // Only a BadanieAC study changes path. For any other study the command just sets the
            // busy state and then clears it.
            if (kartaBadaniaChoicePath.Badanie is Study.BadanieAC badanieAc)
            {
                // Old study cards are removed before the new path is recorded, and the secondary
                // card is created only after that, so it follows the chosen path.
                badanieAc.RemoveStudyCards();
                kartaBadaniaChoicePath.SetPath(pathType);
                badanieAc.CreateSecondaryCard();                
                badanieAc.UpdateViewControls();
            }
            kartaBadaniaChoicePath.Badanie.BadanieBusySystem = BridaZa.Documents.General.BadanieBusySystem.Free;
        }

        private bool CanSetPathExecute()
        {
            return Study.BadanieACAnalysis.CanChoosePath(kartaBadaniaChoicePath.Badanie.OpenMode, kartaBadaniaChoicePath.Badanie.CanEditResult);
        }
    }
}
