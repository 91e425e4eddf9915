using System.Data;
using System.Diagnostics;
using System.Windows;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using DalbeBex.Diagnostic;

namespace BridaZa.DataGov
{
    /// <summary>
    /// The KOLD study (speech-therapy assessment of a child), a study of the A/C path like KORP: the
    /// interview (W), the card A of the child's age level and the cards C the analysis leads to,
    /// the PRE cards of the spheres that start below the first level, the profile (P, KOLD-P) with
    /// its description (PD); the supplementary sheets of the articulation sphere are added for
    /// printing (KartaBadaniaKOLDExtPages). Its results lead to the KOLD therapy programme (PTLD).
    /// </summary>
    public class BadanieKOLD : BadanieAC
    {
        public override DocumentType TypBadania => DocumentType.KOLD;

        public BadanieKOLD(IBridaZaWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Enabled, int? idBadania = null)
            : base(mainWindow, 3, new GridLength(32), OpenInReadOnly, idBadania)
        {
        }

        public override KartaBadania CreateNewCard(StudyCardTypes type)
        {
            switch (type)
            {
                case StudyCardTypes.TypeA:
                case StudyCardTypes.TypeC:
                    return new KartaBadaniaKartaAC(this, type);
                case StudyCardTypes.TypeW:
                    return new KartaBadaniaKartaW(this);
                case StudyCardTypes.TypeP:
                    return new KartaBadaniaKartaP(this);
                case StudyCardTypes.TypeD:
                    return new KartaBadaniaKartaD(this);
                case StudyCardTypes.TypePD:
                    return new KartaBadaniaKartaPD(this);
                case StudyCardTypes.TypePreXX:
                    return new KartaBadaniaKartaPreXX(this);
                default:
                    LogFile.Report(TraceEventType.Error, 0, $"Badanie {TypBadania} nie obsługuje danych typu {type}.");
                    return null;
            }
        }

        /// <summary>
        /// The age level follows the new row (its patient's birth date).
        /// </summary>
        public override DataRowView CreateNewBadanieRow(long? idPatient = null)
        {
            DataRowView rowView = base.CreateNewBadanieRow(idPatient);
            UpdateCurrentPrzedzialWiekowy();
            return rowView;
        }

        public override bool HasTherapyProgram() => true;

        /// <summary>
        /// Until the study has its patient only the patient's card can be used.
        /// </summary>
        public override void UpdateViewControls()
        {
            foreach (var kb in _listKartyBadania)
                if (!(kb is KartaBadaniaDaneWymagane))
                    kb.Enabled = PatientID.HasValue;
            base.UpdateViewControls();
        }
    }
}
