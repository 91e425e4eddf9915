using System.Collections.Generic;
using BridaZa.DataGov.General.KartaBadaniaChoicePathElements;
using BridaZa.DataGov.General.Primitive;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// The card of an A/C study whose spheres have PRE levels where the examiner chooses the path:
    /// card A of the child's age, or the PRE cards. The chosen path is kept in the card's karta_main
    /// row (column "numer"), so a loaded study keeps it.
    /// </summary>
    public class KartaBadaniaChoicePath : KartaBadania
    {
        private KartaPathType currentPathType;

        public KartaBadaniaChoicePath(BadanieViewModel badanie)
            : base(badanie, badanie.TypBadaniaString.ToUpper() + "‑ŚCIEŻKA", "Wybór ścieżki", 0)
        {
            Paths = new List<KartaBadaniaChoicePathElementPath>
            {
                new KartaBadaniaChoicePathElementPath(this, KartaPathType.PathA),
                new KartaBadaniaChoicePathElementPath(this, KartaPathType.PathPRE)
            };
        }

        /// <summary>
        /// The paths the examiner may choose.
        /// </summary>
        public List<KartaBadaniaChoicePathElementPath> Paths { get; }

        public KartaPathType CurrentPathType
        {
            get => currentPathType;
            private set { currentPathType = value; OnPropertyChanged(nameof(CurrentPathType)); }
        }

        /// <summary>
        /// Sets the path the study follows.
        /// </summary>
        public void SetPath(KartaPathType pathType)
        {
            CurrentPathType = pathType;
            if (KartaMainRowView != null)
                KartaMainRowView["numer"] = (int)pathType;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (KartaMainRowView != null && KartaMainRowView["numer"] is int path)
                CurrentPathType = (KartaPathType)path;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (CurrentPathType == KartaPathType.None)
                return BadanieContent = new KartaBadaniaChoicePathView { DataContext = this };
            return BadanieContent = new KartaBadaniaChoicePathNotChangePage();
        }
    }
}
