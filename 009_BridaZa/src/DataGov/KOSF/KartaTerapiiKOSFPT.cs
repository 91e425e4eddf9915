using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DalbeBex;
using BridaZa.Documents.Helpers;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Indywidualne;
using BridaZa.Stuff.Globals;
using System;
using System.Windows.Controls;
using BridaZa.Documents.Helpers.Definition;

namespace BridaZa.DataGov.KOSF
{
    class KartaTerapiiKOSFPT : MainContentGov.Badania.KartaTerapii
    {
        public KOSFPoziom KOSFWynik;
        /// <summary>
        /// Add-or-remove element for the 5–6 age range. It is built only while null and only for
        /// patients aged 4 or under, and Uakt_Click clears it so the next rebuild picks the
        /// matching action again.
        /// </summary>
        private KartaElementPomocy _poziomWyzej = null;

        public KartaTerapiiKOSFPT(TherapyProgramKOSF badanie)
            : base(badanie, "KOSF-PT", "KOSF-PT", "PROGRAM TERAPII")
        { }

        protected BadanieKOSF _badanieKOSF { get { return (BadanieKOSF)Badanie; } }

        //Tworzy dokument edytora bez wypełnienia pomocy dla dokumentu.
        public override void RebuildDocument()
        {
            //Flaga do sprawdzenia czy batanie nie było edytowane z definicji.
            bool change = DocumentSchemaManager.IsChanged;


            // Jak dodanie RZ_3_4 nie mastąpiło to utworzenie widoczneści pojedynczej.
            if (DocumentSchemaManager.Therapy.Age.FirstOrDefault(x => x == "RZ_3_4") == null)
            {
                // Ensures RZ_3_4 is in the Age list before the card is built.
                DocumentSchemaManager.Therapy.Age.Add("RZ_3_4");
            }

            //Spradzenie czy pacjent jest starszy z < ROK ROK
            if (Badanie.WiekMetryka.WiekMetrykalnyRok > 4)
            {
                // Over 4 years the 5–6 range is added directly, and no add or remove element is
                // offered.
                if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
                    DocumentSchemaManager.Therapy.Age.Add("RZ_5_6");
            }
            else if (_poziomWyzej == null)
            {
                //sprawdzenie czy RZ_5_6 nie jest w widoczności i jestli tak to podmiana pomocy na dodajZ_5_6 i usuń 
                if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
                {
                    // RZ_5_6 is not in the list yet, so the element offers adding it.
                    _poziomWyzej = new KartaElementPomocy(KartaElementPomocyTyp.TextBox, "txtTherapyProgramKOSFDodajPoziom", null, new[] { "txtTherapyProgramKOSFDodajButton" }, new[] { Uakt_Click });

                }
                else
                {
                    // RZ_5_6 is already in the list, so the element offers removing it.
                    _poziomWyzej = new KartaElementPomocy(KartaElementPomocyTyp.TextBox, "txtTherapyProgramKOSFUsunPoziom", null, new[] { "txtTherapyProgramKOSFUsunButton" }, new[] { Uakt_Click });
                }
            }

            //Przywrócenie flagi do stanu pierwotny jak nie zmieniona.
            if (!change)
                DocumentSchemaManager.Therapy.AcceptChanged();

            // Runs after the Age list is settled, so the base builds with the final age ranges.
            base.RebuildDocument();
        }

        //Metoda dodaj lub usun usuwa reasc o granicą wieku 
        private void Uakt_Click(object sender, RoutedEventArgs handler)
        {
            //Usunięcie pomicu z istanieje 
            _poziomWyzej = null;

            // Adding needs no confirmation. Removing drops the range's data, so it happens only on
            // Yes; No leaves the list unchanged but still rebuilds.
            if (DocumentSchemaManager.Therapy.Age.IndexOf("RZ_5_6") < 0)
            {
                DocumentSchemaManager.Therapy.Age.Add("RZ_5_6");
            }
            else if (MessageBox.Show("Usunięcie spowoduje porzucenie wszystkich informacji.\n\nCzy chcesz usunąć wiek 5-6 lat z programu terapii?", "Usuń", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                DocumentSchemaManager.Therapy.Age.Remove("RZ_5_6");
            }

            // Rebuilds so a new element is created with the opposite action, then shows the
            // refreshed card.
            RebuildDocument();
            Badanie.RefreshCurrentKartaBadania();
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
            if (Dokument is null)
                PrepareDocument();
            // Help is recreated before validating, so the errors reflect the current elements.
            CreateHelp();
            if (PomocDoKarty.GetValidationError().Count > 0)
                return false;

            return true;
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
            // Appended after the base help, and only when the element exists.
            if (_poziomWyzej is object)
                PomocDoKarty.Add(_poziomWyzej);
        }

        public void NotifyDateChanged()
        {
        }

    } //class KartaTerapiiKOSFPT
} //namespace BridaZa.DataGov.KOSF
