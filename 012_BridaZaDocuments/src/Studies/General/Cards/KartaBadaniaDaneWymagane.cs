using System.Windows;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Views.BadanieContents;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using DalbeBex.Resources.Lang.TextDict;

namespace BridaZa.Documents.Studies.General.Cards
{
    public class KartaBadaniaDaneWymagane : KartaBadania, IKartaGeneral
    {
        private BCC_Patient daneWymagane;


        public KartaBadaniaDaneWymagane(BadanieViewModel badanie, string cardNamesNeedDateStudy = null, bool showWiekSkorygowany = true, bool localCommit = false)
            : base(badanie, "Patient", "Pacjent")
        {
            LocalCommit = localCommit;
            daneWymagane = new BCC_Patient(this, badanie, showWiekSkorygowany, cardNamesNeedDateStudy);
            BaseObject = daneWymagane;
            BadanieContent = daneWymagane;
        }
        public override IBadanieContentModelView BeforeShowEvent()
        {
            
            RefreshData();
  
            return BadanieContent;
        }

        /// <summary>
        /// True when the card writes the patient's data to the study alone, not back to the
        /// patient's record.
        /// </summary>
        public bool LocalCommit { get; }

        /// <summary>
        /// Takes the data of the study's patient (name, surname, PESEL, birth date) into the study
        /// row and the child's age; false when the study has no row or its patient is not found. A
        /// study with no patient yet (the add-study screen) has its data typed on this card.
        /// </summary>
        public bool UpdatePatientSelected() => Badanie.TakePatientData();

        #region Door shop
        public void RefreshData()
        {
        }

        void _patSelect_ChangeState(string type)
        {
            RefreshData();
        }

        #endregion

        public override bool CheckCard()
        {
            // Without a linked patient there is nothing to check against the patient table, so the
            // card passes.
            if (!Badanie.PatientID.HasValue) return true;

            badanieDataSet.pacjenciDataTable pt=new badanieDataSet.pacjenciDataTable();
            new pacjenciTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }.FillById(pt,Badanie.PatientID.Value);
            if (pt.Count == 0)
            {
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Error,"txtKORPhelpNoPatient", null,
                    KartaElementPomocyMode.HideButtonClose, KartaPomocyEnumsPriority.normal));
                return false;
            }
            string missValue = "";

            // Gathers every missing field into one comma-separated list so a single message names
            // all of them, e.g. "nazwisko, datę urodzenia".
            if(Badanie.CurrentBadanieRow.nazwisko.Trim().Length==0) missValue = "nazwisko";
            if (Badanie.CurrentBadanieRow.imie.Trim().Length == 0) 
                missValue += (missValue.Length > 0 ? ", " : "") + "imię";
            if (Badanie.CurrentBadanieRow.Isdata_urodzeniaNull()) 
                missValue += (missValue.Length > 0 ? ", " : "") + "datę urodzenia";

            if (missValue.Length > 0)
            {
                createErrorHelp("txtBrakOsobyBadanej", new string[] {missValue});
                return false;
            }
            return base.CheckCard();
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
            Badanie.GetKartaBadaniaState(this);
        }

        private void createErrorHelp(string text, string[] changed)
        {
            PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Error, text, changed));
        }

        public override string CanSaveCardToBase()
        {
            // Only the surname blocks saving; missing first name or birth date is reported by
            // CheckCard but does not stop the save.
            if(Badanie.CurrentBadanieRow.nazwisko.Trim().Length==0)
                return "Nazwisko osoby badanej musi być podane.";
            return base.CanSaveCardToBase();
        }
        /// <summary>
        /// A study with no patient linked makes its patient from the data typed into the study row
        /// and is linked to it; the study calls this before it writes its row.
        /// </summary>
        internal void CreatePatientWhenNone()
        {
            if (LocalCommit || Badanie.PatientID.HasValue)
                return;
            var row = Badanie.CurrentBadanieRow;
            row.id_pacjenta = new pacjenciTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }
                .Insert(row["imie"], row["nazwisko"], row["pesel"], row["data_urodzenia"], (byte)Badanie.Sex);
            Badanie.UpdateViewControls();
        }

        void UpdatePatientData()
        {
            badanieDataSet.pacjenciDataTable patientTB=new badanieDataSet.pacjenciDataTable();
            pacjenciTableAdapter taPat = new pacjenciTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
            // Called from SaveCardToBase; the study linked its patient before it wrote its row.
            taPat.FillById(patientTB, Badanie.PatientID.Value);
            if (patientTB.Count == 0)
            {
                MessageBox.Show(LanguageDict.GetText("txtBadanieUpdatePatientDataWhenIsDelete",null,"(brak)"),"Pacjent",MessageBoxButton.OK,
                    MessageBoxImage.Information);
                return;
            }
            badanieDataSet.pacjenciRow currentPatientRow = patientTB[0];
            
            // The patient record is written and the change logged only when name, surname, PESEL
            // or birth date differ from the examination row.
            if (!Equals(currentPatientRow["imie"], Badanie.CurrentBadanieRow["imie"]) ||
               !Equals(currentPatientRow["nazwisko"], Badanie.CurrentBadanieRow["nazwisko"]) ||
               !Equals(currentPatientRow["pesel"], Badanie.CurrentBadanieRow["pesel"]) || 
               !(currentPatientRow["data_urodzenia"].Equals(Badanie.CurrentBadanieRow["data_urodzenia"])))
            {

                currentPatientRow.imie = Badanie.CurrentBadanieRow.imie;
                currentPatientRow.nazwisko = Badanie.CurrentBadanieRow.nazwisko;
                currentPatientRow.pesel = Badanie.CurrentBadanieRow.pesel;
                currentPatientRow["data_urodzenia"] = Badanie.CurrentBadanieRow["data_urodzenia"];
                taPat.Update(patientTB);
                Badanie.MainWindowRef.Session?.Activity?.LogActivity(EnumActivity.PatientSave, currentPatientRow);
            }


        }
        public override void CloseKartaBadania()
        {
            base.CloseKartaBadania();
            if (daneWymagane != null) daneWymagane.CloseEdit();
        }
        public override void SaveCardToBase()
        {
            // The patient record is updated before the base save, unless the card commits to the
            // study alone.
            if (!LocalCommit)
                UpdatePatientData();
            base.SaveCardToBase();
        }
    }

}
