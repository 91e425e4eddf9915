/*
 * Therapy-program card for the KOSF study, which keeps the age ranges in
 * DocumentSchemaManager.Therapy.Age. RZ_3_4 is always ensured. RZ_5_6 is added automatically for
 * children over 4. For younger children, a help tip with a button is shown instead, and the button
 * adds or removes that range. After any change the document is rebuilt and the study view is
 * refreshed.
 */
using DalbeBex;
using BridaZa.Documents.Helpers;
using BridaZa.MainContentGov.Badania;
using BridaZa.Themes;
using System;
using System.Linq;
using System.Windows;

namespace BridaZa.DataGov.KOSF.Versions
{
    class KartaTerapiiKOSFPT : KartaTerapii
    {
        /// <summary>
        /// This is the same KOSFPoziom object as the study's KOSF-A card, assigned by
        /// TherapyProgramKOSF_1.
        /// </summary>
        public KOSFPoziom KOSFWynik;

        public KartaTerapiiKOSFPT(TherapyProgramKOSF_1 badanie)
            : base(badanie, "KOSF-PT", "KOSF-PT", "PROGRAM TERAPII", null) { }

        protected BadanieKOSF _badanieKOSF
        {
            get
            { return (BadanieKOSF)this.Badanie; }
        }

        KartaElementPomocy _poziomWyzej;

        public override void RebuildDocument()
        {
            // The state is read before the automatic additions below. If nothing was pending
            // before, AcceptChanged runs afterwards, so these additions alone are not left as
            // pending changes.
            var changed = DocumentSchemaManager.IsChanged;

            if (DocumentSchemaManager.Therapy.Age.FirstOrDefault(x => x == "RZ_3_4") == null)
            {
                DocumentSchemaManager.Therapy.Age.Add("RZ_3_4");
            }

            // For a child older than 4, the 5–6 range is added if it is not already present.
            if (Badanie.WiekMetryka.WiekMetrykalnyRok > 4)
            {
                if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
                {
                    DocumentSchemaManager.Therapy.Age.Add("RZ_5_6");
                }
            }
            else if (_poziomWyzej == null)
            {
                // The tip is built once while the field is null. Its text and button offer adding
                // the range when it is missing and removing it when it is present, as it stands at
                // that moment.
                if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
                {
                    _poziomWyzej = new KartaElementPomocy(KartaElementPomocyTyp.Pole, "txtTherapyProgramKOSFDodajPoziom", null, new string[] { "txtTherapyProgramKOSFDodajButton" }, new RoutedEventHandler[] { Uakt_Click }, KartaElementPomocyMode.Tip, KartaPomocyEnumsPriority.ŚredniWażny);
                }
                else
                {
                    _poziomWyzej = new KartaElementPomocy(KartaElementPomocyTyp.Pole, "txtTherapyProgramKOSFUsunPoziom", null, new string[] { "txtTherapyProgramKOSFUsunButton" }, new RoutedEventHandler[] { Uakt_Click }, KartaElementPomocyMode.Tip, KartaPomocyEnumsPriority.ŚredniWażny);
                }

            }
            if (!changed)
            {
                DocumentSchemaManager.Therapy.AcceptChanged();
            }

            base.RebuildDocument();
        }

        void Uakt_Click(object sender, RoutedEventArgs handler)
        {
            // Clearing the tip makes the RebuildDocument call below create a new one that matches
            // the new state of RZ_5_6.
            _poziomWyzej = null;
            if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
            {
                DocumentSchemaManager.Therapy.Age.Add("RZ_5_6");
            }
            else
            {
                // Removal needs a Yes answer; with No the list stays as it is, but the card is
                // still rebuilt and refreshed.
                var msgResult = MessageBox.Show("Usunięcie spowoduje porzucenie wszystkich informacji.\n\nCzy chcesz usunąć wiek 5-6 lat z programu terapii?", "Usuń", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgResult == MessageBoxResult.Yes)
                {
                    DocumentSchemaManager.Therapy.Age.Remove("RZ_5_6");
                }
            }
            this.RebuildDocument();
            this.Badanie.RefreshCurrentKartaBadania();
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
        }


        public override void Remove()
        {
            base.Remove();
        }

        public override bool CheckCard()
        {
            // The document is prepared first, so CreateHelp has a document to check.
            if (Dokument == null)
                this.PrepareDocument();

            this.CreateHelp();

            if (this.PomocDoKarty.GetValidationError().Count > 0)
                return false;

            return true;
        }

        public override void CreateHelp()
        {
            base.CreateHelp();

            // The age-range tip is added only for children aged 4 or younger, where
            // RebuildDocument created it.
            if (_poziomWyzej != null)
                this.PomocDoKarty.Add(_poziomWyzej);
        }

        public void NotifyDateChanged()
        {
        }
    }
}
