/*
 * Builds a KOJR study view model from XML sphere schemas and a fixed set of cards, then fills it
 * either from the database or for a newly selected patient. The constructor loads the schema into
 * DocumentSchemaManager, creates the cards in display order and, for an existing study, loads
 * their saved data. SelectPatient creates the study row and the answer rows. LoadValidateData
 * recomputes the patient's age for a new study. FillCardForEmptyPrint and PreparePrintCard support
 * printing blank forms: the first builds the tree nodes, and the second builds the card for one
 * chosen node.
 */
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using static BridaZa.Database.Patients;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.Studies.StudyKOJR.Cards;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOJR
{
	public class BadanieKOJR : BadanieViewModel
	{
		#region Cards

		#region KartaDaneWymagane

		internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }

		#endregion KartaDaneWymagane

		#region KartaZatwierdzanie

		internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }

		#endregion KartaZatwierdzanie

		#region KartaKartaW

		internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW _kartaKartaW { get; private set; }

		#endregion KartaKartaW

		#region KartaKOJRA

		/// <summary>
		/// The five cards A to E share one class and differ only by the code, title and letter
		/// passed in CreateCard; P is a separate summary card class.
		/// </summary>
		internal Cards.KartaBadaniaKOJR _kartaKOJRA { get; private set; }

		#endregion KartaKOJRA

		#region KartaKOJRB

		internal Cards.KartaBadaniaKOJR _kartaKOJRB { get; private set; }

		#endregion KartaKOJRB

		#region KartaKOJRC

		internal Cards.KartaBadaniaKOJR _kartaKOJRC { get; private set; }

		#endregion KartaKOJRC

		#region KartaKOJRD

		internal Cards.KartaBadaniaKOJR _kartaKOJRD { get; private set; }

		#endregion KartaKOJRD

		#region KartaKOJRE

		internal Cards.KartaBadaniaKOJR _kartaKOJRE { get; private set; }

		#endregion KartaKOJRE

		#region KartaKOJRP

		internal Cards.KartaBadaniaKOJRP _kartaKOJRP { get; private set; }

		#endregion KartaKOJRP

		#endregion Cards

		#region Properties

		/// <summary>
		/// Replaced by a new instance on each LoadXmlDocumentData call, holding one Sphere per
		/// sphere key in the order GetSphereKeys yields them.
		/// </summary>
		public Schema.DocumentSchemaManager DocumentSchemaManager { get; private set; }

		#endregion Properties

		#region Override member implementations

		public override DocumentType TypBadania
		{
			get { return DocumentType.KOJR; }
		}

		#endregion Override member implementations

		#region Constructors and Disposing

		public BadanieKOJR(IBridaZaWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Normal, int? idBadania = null)
			: base(mainWindow, idBadania, OpenInReadOnly)
		{
			// A new study loads the schema files for version -2, and an existing study loads the
			// version stored in its row's badanie_wersja column. In both branches the schema is
			// loaded before CreateCard, and saved card data is read only after the cards exist.
			if (!idBadania.HasValue)
			{
				LoadXmlDocumentData(-2);
				CreateCard();
			}
			else
			{
				LoadXmlDocumentData((int)CurrentBadanieRow["badanie_wersja"]);
				CreateCard();
				LoadKartyFromBase();
			}

			UpdateViewControls();
		}

		/// <summary>
		/// Deserializes one Sphere per sphere key of this document type from embedded resources,
		/// resolving each path from the type, key, version and resource prefix; nothing here
		/// catches a failed load.
		/// </summary>
		private void LoadXmlDocumentData(int version)
		{
			DocumentSchemaManager = new Schema.DocumentSchemaManager();

			foreach (string sphereKey in DocumentVersions.GetSphereKeys(TypBadania))
			{
				// The using block disposes each resource stream once its Sphere has been read.
				using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(TypBadania, sphereKey, version, PrefixForAllXMLResourceDocument()), GetType()))
				{
					Schema.Sphere sphereInstance = DalbeBex.Common.Xml.XmlSerialize.Load<Schema.Sphere>(stream);
					DocumentSchemaManager.Spheres.Add(sphereInstance);
				}
			}
		}

		/// <summary>
		/// Creates every card and appends it to _listKartyBadania, so the add order is the card
		/// order: required data, W, A to E, the P summary, then approval. The required-data card is
		/// shown first.
		/// </summary>
		private void CreateCard()
		{
			_kartaDaneWym = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane(this);
			_listKartyBadania.Add(_kartaDaneWym);

			_kartaKartaW = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW(this);
			_listKartyBadania.Add(_kartaKartaW);

			_kartaKOJRA = new Cards.KartaBadaniaKOJR(this, "KOJR/A", "KOJR-A", "A");
			_listKartyBadania.Add(_kartaKOJRA);

			_kartaKOJRB = new Cards.KartaBadaniaKOJR(this, "KOJR/B", "KOJR-B", "B");
			_listKartyBadania.Add(_kartaKOJRB);

			_kartaKOJRC = new Cards.KartaBadaniaKOJR(this, "KOJR/C", "KOJR-C", "C");
			_listKartyBadania.Add(_kartaKOJRC);

			_kartaKOJRD = new Cards.KartaBadaniaKOJR(this, "KOJR/D", "KOJR-D", "D");
			_listKartyBadania.Add(_kartaKOJRD);

			_kartaKOJRE = new Cards.KartaBadaniaKOJR(this, "KOJR/E", "KOJR-E", "E");
			_listKartyBadania.Add(_kartaKOJRE);

			_kartaKOJRP = new Cards.KartaBadaniaKOJRP(this, "KOJR-P", "Podsumowanie");
			_listKartyBadania.Add(_kartaKOJRP);

			_kartaZatwierdzanie = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie(this);
			_listKartyBadania.Add(_kartaZatwierdzanie);

			ShowKartaBadania(_kartaDaneWym);
		}

		/// <summary>
		/// When the required-data card rejects the patient this returns false before any answer
		/// rows are made, although the study row already exists. The approval card is the one
		/// created card not passed to CreateKartyDBData.
		/// </summary>
		public override bool SelectPatient(long idPatient)
		{
			CreateNewBadanieRow(idPatient);

			if (!_kartaDaneWym.UpdatePatientSelected())
				return false;
			// The cards that store answers get their rows once the study has its row.
			CreateKartyDBData(_kartaDaneWym, _kartaKartaW, _kartaKOJRA, _kartaKOJRB, _kartaKOJRC, _kartaKOJRD, _kartaKOJRE, _kartaKOJRP);
			return true;
		}

		public override string LoadValidateData()
		{
			// Runs only for a new study outside preview mode: it reads the patient by PatientID
			// and feeds the birth date and the study's data_badania into WiekMetryka; either date
			// is null when its column is null.
			if (!IsPreviewMode && BadanieState == BadanieStatus.Nowe)
			{
				pacjenciDataTable dtPatient = new pacjenciDataTable();
				using (var _dataBaseUse = DatabaseProvider.DatabaseUseFactory.Use())
				{
					GetPacjenciTableAdapter(_dataBaseUse).FillById(dtPatient, PatientID.Value);
				}
				// PatientID.Value throws if no patient is set, and the lookup must return at least
				// one row for index 0 to exist.
				var row = dtPatient[0];
				DateTime? dateBirthday = row.Isdata_urodzeniaNull() ? null : row.data_urodzenia;
				DateTime? dateValidation = CurrentBadanieRow["data_badania"] is DBNull ? null : (DateTime?)CurrentBadanieRow["data_badania"];
				WiekMetryka.SetDates(dateBirthday, dateValidation);
				WiekMetrykalnyAccept();
				RefreshCurrentKartaBadania();
			}
			// The base validation runs in every case, after any age update.
			return base.LoadValidateData();
		}

		/// <returns>Zlozona lista stworzonych dokumentow w trybie panelowym i standaloneowym.</returns>
		public static IEnumerable<ITreeDataBase> FillCardForEmptyPrint(IDockWindowWithInnerWindow dockWindow, Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, ITreeRootManager manager, ITreeDataBase parent)
		{
			// Returns six nodes: the interview card plus one node for each card A to E; the P
			// summary gets no blank-print node. Each node is also registered with manager, in list
			// order.
			List<ITreeDataBase> list = new List<ITreeDataBase>();

			list.Add(new TreeDocumentTypeDocumentKartaWywiadViewModel(dockWindow, parent, actions, DocumentType.KOJR));//KartaWywiadu	
			list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJR, KartaCodesKOJR.KOJR_A, "KOJR-A", "Kryteria oceny rozwoju ruchowego"));
			list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJR, KartaCodesKOJR.KOJR_B, "KOJR-B", "Kryteria oceny motoryki precyzyjnej i lateralizacji"));
			list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJR, KartaCodesKOJR.KOJR_C, "KOJR-C", "Kryteria oceny spostrzegania i koordynacji wzrokowo-ruchowej"));
			list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJR, KartaCodesKOJR.KOJR_D, "KOJR-D", "Kryteria oceny komunikowania się i mowy"));
			list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJR, KartaCodesKOJR.KOJR_E, "KOJR-E", "Kryteria oceny rozwoju emocjonalno-społecznego"));

			foreach (ITreeDataBase item in list)
			{
				manager.AddTreeData(item);
			}

			return list;
		}

		/// <summary>
		/// Returns null when doc is not a TreeDocumentTypeDocumentViewModel or its CardCode matches
		/// no case, the KOJR-P code included. A new study row is created only for the matching node
		/// type.
		/// </summary>
		public override IKartaBadania PreparePrintCard(TreeDocumentTypeViewModel doc)
		{
			KartaBadania resultBadaniaViewModel = null;

			TreeDocumentTypeDocumentViewModel items1 = doc as TreeDocumentTypeDocumentViewModel;

			if (items1 != null)
			{
				CreateNewBadanieRow();

				switch (items1.CardCode)
				{
					// The W card is returned at once, while the A to E codes fall through to the
					// shared return below.
					case "W": return new BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW(this);
					case "KOJR/A": resultBadaniaViewModel = new KartaBadaniaKOJR(this, "KOJR/A", "KOJR-A", "A"); break;
					case "KOJR/B": resultBadaniaViewModel = new KartaBadaniaKOJR(this, "KOJR/B", "KOJR-B", "B"); break;
					case "KOJR/C": resultBadaniaViewModel = new KartaBadaniaKOJR(this, "KOJR/C", "KOJR-C", "C"); break;
					case "KOJR/D": resultBadaniaViewModel = new KartaBadaniaKOJR(this, "KOJR/D", "KOJR-D", "D"); break;
					case "KOJR/E": resultBadaniaViewModel = new KartaBadaniaKOJR(this, "KOJR/E", "KOJR-E", "E"); break;
				}
			}

			return resultBadaniaViewModel;
		}

		#endregion Constructors and Disposing
	}

	/// <summary>
	/// A to E use a slash and match the codes given to the cards in CreateCard; P uses a hyphen,
	/// matching the code passed to the P card.
	/// </summary>
	public class KartaCodesKOJR : BasicKartaCodes
	{
		public const string KOJR_A = "KOJR/A";
		public const string KOJR_B = "KOJR/B";
		public const string KOJR_C = "KOJR/C";
		public const string KOJR_D = "KOJR/D";
		public const string KOJR_E = "KOJR/E";
		public const string KOJR_P = "KOJR-P";
	}
}
