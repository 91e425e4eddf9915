/*
 * KOSF therapy program document of type PTSF, with a single dedicated KartaTerapiiKOSFPT card.
 * When it is prepared from a study, it requires the study's KOSF-A card and hands that card's
 * KOSFPoziom to the therapy card. CreateDedicatedCard must run first, or that hand-over is
 * skipped.
 */
using BridaZa.DataGov.TherapyProgram;
using BridaZa.Documents.General;
using BridaZa.MainContentGov.Badania;
using BridaZa.Stuff.General.Documents;
using System;

namespace BridaZa.DataGov.KOSF.Versions
{
    public class TherapyProgramKOSF_1 : TherapyProgramWithProgress
    {
		private KartaTerapii _kartaTerapii;

		internal KartaTerapii _kartaTherapyProgram
		{
			get => _kartaTerapii;
			
			set
			{
				// Equal values are ignored, so the change notification fires only for a real
				// change.
				if (object.Equals(_kartaTerapii, value))
				{
					return;
				}
				_kartaTerapii = value;
				this.RaisePropertyChanged("_kartaTherapyProgram");
			}
		}


		public TherapyProgramKOSF_1(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Editowany, int? idBadania = default(int?), BadanieViewModel parentViewModel = null)
            : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        internal override void PrepareTherapyProgramFromStudy(BadanieViewModel parentViewModel)
        {
            var cardKOSFA = parentViewModel.FindKarta("KOSF-A") as KartaBadaniaKOSF;
            // The check also fails when a KOSF-A card exists but is not a KartaBadaniaKOSF.
            if (cardKOSFA == null) throw new Exception("Program terapii: Badanie musi mieć kartę KOSF-A.");

            // The reference is shared, so later updates on the KOSF-A card are visible to the
            // therapy card.
            if(_kartaTherapyProgram != null)
			{
                ((KartaTerapiiKOSFPT)_kartaTherapyProgram).KOSFWynik = cardKOSFA.KOSFWynik;
            }

            this.UpdateViewControls();
        }

        public override void CreateDedicatedCard()
        {
            _kartaTherapyProgram = new KartaTerapiiKOSFPT(this);

            _listKartyBadania.Add(_kartaTherapyProgram);
        }

        public override DocumentType TypBadania
        {
            get { return DocumentType.PTSF; }
        }
    }
}
