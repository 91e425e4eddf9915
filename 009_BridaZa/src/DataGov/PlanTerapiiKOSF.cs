/*
 * Backs a therapy-plan study that belongs to a parent KOSF study. The constructor works in one of
 * two modes. Given an id, it loads the stored row and its cards. Without an id, it takes the
 * patient and id from a BadanieKOSF parent, blocks the parent document in the session, creates a
 * new row linked to that parent, and copies the KOSF result from the parent's "KOSF-A" card. In
 * both modes it builds a fixed set of cards and shows the plan card. CloseBadanie releases the
 * block on the parent, and date changes trigger the age recalculation.
 */
using System;
using BridaZa.Pomocnicze.Podpowiedzi;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Enums;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using CSharpClasses.Common;
using BridaZa.Resources.Lang;
using BridaZa.DataGov.KOSF;
using BridaZa.DataGov.KORP;
using BridaZa.DataGov.PlanTerapii;
using System.Windows;
using System.Data.SqlClient;
using System.ComponentModel;

namespace BridaZa.DataGov
{
	public class PlanTerapiiKOSF : BadanieViewModel, IPlanTerapii, IDockWindowContent
	{
		#region Karty
		internal KartaTerapiiKOSFPT _kartaPlanTerapii { get; private set; }
		internal KartaBadaniaZakoncz _kartaZakoncz { get; private set; }
		internal KartaBadania _kartaBadanie { get; private set; }
		#endregion

		/// <summary>
		/// Callers must pass either idBadania, or a parentViewModel that is a BadanieKOSF.
		/// Otherwise the constructor throws before any row is created.
		/// </summary>
		public PlanTerapiiKOSF(MainWindow mainWindow, BadanieMode OpenInReadOnly = BadanieMode.Normal, int? idBadania = null, BadanieViewModel parentViewModel = null) : base(mainWindow, OpenInReadOnly)
		{
			if (idBadania != null)
			{
				LoadBadanieRowView(idBadania.Value);
			}
			else
			{
				if (parentViewModel == null || !(parentViewModel is BadanieKOSF))
					throw new Exception("Plan terapii: Brak ustawionego parentViewModel przy tworzeniu nowego planu terapii.");

				int? idPacjent = parentViewModel.PatientID;
				int idBadanieParent = parentViewModel.IdBadania;

				// Blocks the parent document before the new row exists. CloseBadanie undoes this
				// block with the same parent id and document type.
				MainWindowRef.Session.CheckDocumentAndBlockIt(idBadanieParent, SessionDocumentType.HasPlanTerapii);
				CreateNewBadanieRow(idPacjent);
				CurrentBadanieRow.id_BadanieParent = idBadanieParent;
			}

			// The cards have to exist before either branch below runs, because both
			// LoadKartyFromBase and the KOSFWynik assignment work on _kartaPlanTerapii.
			CreateCard();

			if (idBadania != null)
			{
				LoadKartyFromBase();
			}
			else
			{
				// If the parent has no card named "KOSF-A", or that card is not a
				// KartaBadaniaKOSF, the cast yields null and the constructor throws.
				KartaBadaniaKOSF kosfKarta = parentViewModel.FindKarta("KOSF-A") as KartaBadaniaKOSF;
				if (kosfKarta == null)
					throw new Exception("Plan terapii: Rodzic musi mieć kartę KOSF-A.");

				_kartaPlanTerapii.KOSFWynik = kosfKarta.KOSFWynik;

				UpdateViewControls();
			}


			// The handler is attached only after loading and setup, so any DateChanged raised
			// during construction does not reach Date_Changed.
			DateChanged += Date_Changed;
			ShowKartaBadania(_kartaPlanTerapii);
		}

		private void CreateCard()
		{
			// The required-data card is added first but hidden from the tabs with Collapsed. It
			// commits locally.
			KartaBadaniaDaneWymagane kartaDaneWymagane = new KartaBadaniaDaneWymagane(this, localCommit: true) { VisibleOnTab = Visibility.Collapsed };
			_listKartyBadania.Add(kartaDaneWymagane);

			_kartaPlanTerapii = new KartaTerapiiKOSFPT(this);
			_listKartyBadania.Add(_kartaPlanTerapii);

			_kartaZakoncz = new KartaBadaniaZakoncz(this);
			_listKartyBadania.Add(_kartaZakoncz);

			//separator
			_listKartyBadania.Add(new KartaBadania(this, "Separator", "", 0));

			//przyciski
			_kartaBadanie = new KartaBadania(this, "Przycisk", "Idź do badania", 0);
			// The button card acts on OnBeforeShow: choosing it opens the parent study rather than
			// showing content of its own.
			_kartaBadanie.OnBeforeShow += _kartaBadanie_OnBeforeShow;
			_listKartyBadania.Add(_kartaBadanie);
		}
		void _kartaBadanie_OnBeforeShow(object sender)
		{
			// Opens the study stored as id_BadanieParent in the current OpenMode.
			MainWindowRef.TaskOpenBadanieAlertWrongMode(CurrentBadanieRow.id_BadanieParent, OpenMode);
		}

		#region Ustawienia

		public override BadanieType TypBadania { get { return BadanieType.PTSF; } }

		#endregion Ustawienia

		private void Date_Changed(object sender, PropertyChangedEventArgs e)
		{
			// While the required-data card is current, the age is not recalculated.
			if (this._currentKarta is KartaBadaniaDaneWymagane)
			{
				return;
			}

			ChangeDateBird();
		}

		private void ChangeDateBird()
		{
			WiekMetrykalnyAccept();
		}

		private bool CanUpdateDate(WiekMetrykalny wiek)
		{
			return true;
		}

		#region Usuwanie ostatniej strony
		private void RemoveCards()
		{
		}
		#endregion Usuwanie ostatniej strony

		public override void UpdateViewControls()
		{
			base.UpdateViewControls();
		}

		/// <summary>
		/// Zamyka badanie i odblokowuje badanie nadrzędne.
		/// </summary>
		public override void CloseBadanie()
		{
			// Base closing runs first. The unblock is skipped when the window reference or the row
			// is null, so a plan that never got a row leaves no call to the session.
			base.CloseBadanie();
			if (MainWindowRef != null && CurrentBadanieRow != null)
			{
				MainWindowRef.Session.UnBlockStudy(CurrentBadanieRow.id_BadanieParent, SessionDocumentType.HasPlanTerapii);
			}
		}
	}
}
