/*
 * Builds, shows and stores a PRE results card with one record for each schema sphere flagged
 * HasPre. LoadCardFromBase reads each sphere's main card row by card code and sphere number. It
 * merges the matching karta_korp_pre_a_g row into the study dataset table and wraps both in a
 * KartaBadaniaPreSphere; PrepareNewPreSpheres creates these objects for spheres not yet stored.
 * PrepareDocument lays out pages for each sphere, seeding new PRE rows from pre-test result
 * columns of the study's age table, and BeforeShowEvent chooses between that document, cached
 * content and a message. SaveCardToBase stores the main rows and then the PRE rows, and Remove
 * tears everything down together with the companion KartaBadaniaKartaPreP card.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Sekcje.Study.KartaD;
using BridaZa.DataGov.General.Sekcje.Study.KartaPreXX;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using System; using System.Collections.Generic; using System.ComponentModel; using System.Data; using System.Linq; using System.Text; using System.Windows; using System.Xml; 
using BridaZa.Documents.badanieDataSetTableAdapters;
using static BridaZa.Documents.badanieDataSet;

namespace BridaZa.DataGov.General
{
	/// <summary>
	/// Karta PRE-XX badania
	/// </summary>
	public class KartaBadaniaKartaPreXX : KartaBadaniaKartaPREandD, ICardAnalysisTypePRE
	{
		/// <summary>
		/// Companion results card, created in the constructor and exposed through
		/// KartaBadaniaKartaPreP, which raises change notification only when the reference actually
		/// changes.
		/// </summary>
		private KartaBadaniaKartaPreP? kartaPreP;
		private StudyCardTypes type;
		/// <summary>
		/// Obiekty kart dla sfer w badaniu
		/// </summary>
		public List<KartaBadaniaPreSphere> KartaBadaniaPreSpheres { private set; get; } = new List<KartaBadaniaPreSphere>();
		/// <summary>
		/// Removable only while the study's choice path is exactly PathA; a null path or any other
		/// value gives false.
		/// </summary>
		internal override bool IsRemovable => base.BadanieAC.KartaBadaniaChoicePath?.CurrentPathType == KartaPathType.PathA;

		/// <summary>
		/// Obiekt karty wyników PRE
		/// </summary>
		public KartaBadaniaKartaPreP? KartaBadaniaKartaPreP
		{
			private set
			{
				if (object.Equals(kartaPreP, value))
				{
					return;
				}
				kartaPreP = value;
				OnPropertyChanged("KartaBadaniaKartaPreP");
			}
			get
			{
				return kartaPreP;
			}
		}

		/// <inheritdoc />
		public override bool CanRemove()
		{
			// Checks run in order: with no study cards at all, removal is allowed at once.
			// Otherwise this card or its companion results card must be last in the list, the card
			// must carry no read-only status, and IsRemovable decides last.
			if (BadanieAC.StudyCards.Count == 0)
			{
				return true;
			}
			if (BadanieAC.StudyCards.LastOrDefault() != this && BadanieAC.StudyCards.LastOrDefault() != KartaBadaniaKartaPreP)
			{
				return false;
			}
			if (IsReadOnly != 0)
			{
				return false;
			}
			return IsRemovable;
		}

		/// <inheritdoc />
		public override bool CanEditResult
		{
			get
			{
				foreach (var item in KartaBadaniaPreSpheres)
				{
					// Detached or deleted main rows are skipped. With a live sphere the card's own flag
					// decides the result (karta_main keeps none); with no live sphere it can be edited.
					if (item.KartaViewMain.Row.RowState != DataRowState.Detached && item.KartaViewMain.Row.RowState != DataRowState.Deleted && item.KartaViewMain != null)
					{
						return base.CanEditResult;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Tabela danych karty PRE
		/// </summary>
		public karta_korp_pre_a_gDataTable? DataTableForPRE => base.Badanie?.datasetBadanie?.Tables["karta_korp_pre_a_g"] as karta_korp_pre_a_gDataTable;

		/// <inheritdoc />
		public StudyCardTypes Type
		{
			private set
			{
				if (type != value)
				{
					type = value;
					OnPropertyChanged("Type");
				}
			}
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Explicit interface implementation that exposes the base class's main row through
		/// ICardAnalysis.
		/// </summary>
		karta_mainRow ICardAnalysis.DbKartaMainRow => base.DbKartaMainRow;

		/// <summary>
		/// Nowa karta PRE-XX
		/// </summary>
		/// <param name="badanie">Obiekt badania</param>
		public KartaBadaniaKartaPreXX(BadanieAC badanie)
			: base(badanie, GetCardCode(badanie), GetCardTitle(badanie), 0)
		{
			// Type is set before the companion card is created, and that card receives this
			// instance in its constructor.
			Type = StudyCardTypes.TypePreXX;
			KartaBadaniaKartaPreP = new KartaBadaniaKartaPreP(this);
		}

		/// <summary>
		/// The short code of the document type followed by GetCardType's dash and PRE type; for
		/// example, short code X with a single sphere type A gives "X‑PRE‑A". When GetPREType
		/// returns null, the concatenation leaves just "X‑".
		/// </summary>
		internal static string? GetCardCode(BadanieViewModel badanie)
		{
			return BridaZa.Stuff.General.Documents.DocumentType.GetShortCode(badanie.TypBadania) + GetCardType(badanie);
		}

		internal static string? GetCardTitle(BadanieViewModel badanie)
		{
			return "Karty " + GetPREType(badanie);
		}

		private static string? GetCardType(BadanieViewModel badanie)
		{
			return "‑" + GetPREType(badanie);
		}

		/// <summary>
		/// Only the first and last HasPre spheres are used. The same type on both gives "PRE‑" plus
		/// that type; different types are joined by a slash, so first A and last C give "PRE‑A/C"
		/// and spheres in between are not named. With no HasPre sphere the result is null.
		/// </summary>
		private static string? GetPREType(BadanieViewModel badanie)
		{
			IStudyAnalysis? studyAnalysis = badanie as IStudyAnalysis;
			string type = (badanie as IStudyAnalysis)!.DocumentSchemaManager!.Spheres!.FirstOrDefault((KDocuments.BridaZa.Schema.DocumentElements.Sphere x) => x.HasPre)?.Type;
			string type2 = studyAnalysis.DocumentSchemaManager!.Spheres!.LastOrDefault((KDocuments.BridaZa.Schema.DocumentElements.Sphere x) => x.HasPre)?.Type;
			if (type == null || type2 == null)
			{
				return null;
			}
			if (type != type2)
			{
				return "PRE‑" + type + "/" + type2;
			}
			return "PRE‑" + type;
		}

		/// <inheritdoc />
		protected override string GetTitleShordCardCode()
		{
			// Uses the study's type string, whereas GetCardCode uses the document type's short
			// code.
			return base.BadanieAC!.TypBadaniaString + GetCardType(base.Badanie);
		}

		/// <inheritdoc />
		public override void LoadCardFromBase()
		{
			// Rebuilds the sphere list from the database; spheres without HasPre are skipped, and
			// a sphere whose main row is not found gets no entry.
			KartaBadaniaPreSpheres.Clear();
			foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere in base.BadanieAC!.DocumentSchemaManager!.Spheres!)
			{
				if (!sphere.HasPre)
				{
					continue;
				}
				// The main row is selected by this card's code and the sphere's numeric type
				// stored in column numer, the same value PrepareOneNewPreSphere writes into new
				// rows.
				KartaBadania.LoadCardFromBaseWhere(base.Badanie.DatabaseProvider, this, "typ_karty='" + base.KartaCode + "' AND numer=" + sphere.TypeAsInt, out var rowKartaView, out var datyBadan);
				DataRowView preRowAgView = null;
				if (rowKartaView != null)
				{
					// PRE rows are filled into a temporary table by the main row id and merged
					// into the shared dataset table, so edits go to that table; only the first
					// loaded row is located and linked to the sphere.
					karta_korp_pre_a_gDataTable karta_korp_pre_a_gDataTable = new karta_korp_pre_a_gDataTable();
					using (BridaZa.Stuff.Database.IDatabaseUse databaseUse = base.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
					{
						new karta_korp_pre_a_gTableAdapter
						{
							Connection = databaseUse.Connection
						}.FillByIdKarty(karta_korp_pre_a_gDataTable, (int)rowKartaView["id"]);
					}
					if (karta_korp_pre_a_gDataTable.Count > 0)
					{
						int value = (int)karta_korp_pre_a_gDataTable[0]["id"];
						DataTableForPRE!.Merge(karta_korp_pre_a_gDataTable);
						preRowAgView = DalbeBex.Common.WPFCommonFunctions.FindRowViewF(DataTableForPRE!.DefaultView, "id", value);
						// Removing the handler before adding it avoids a second subscription when
						// several spheres or repeated loads reach this line.
						DataTableForPRE!.RowChanged -= DataTableD_RowChanged;
						DataTableForPRE!.RowChanged += DataTableD_RowChanged;
					}
					karta_korp_pre_a_gDataTable.Dispose();
					// A sphere with a main row but no PRE row gets a null PRE view, which
					// CheckAndPreparePreRowView fills in later.
					KartaBadaniaPreSphere item = new KartaBadaniaPreSphere(sphere, rowKartaView, datyBadan, preRowAgView);
					KartaBadaniaPreSpheres.Add(item);
				}
			}
		}

		/// <inheritdoc />
		public override void SaveCardToBase()
		{
			foreach (KartaBadaniaPreSphere kartaBadaniaPreSphere in KartaBadaniaPreSpheres)
			{
				// Main rows and their dates are saved first; the PRE rows refer to them through
				// id_karty.
				SaveDBData(base.Badanie.DatabaseProvider, (karta_mainRow)kartaBadaniaPreSphere!.KartaViewMain.Row, kartaBadaniaPreSphere.DatyBadan);
			}
			// Only added and modified rows are selected and sent to the adapter. AcceptChanges
			// afterwards marks every row of the table unchanged.
			DataRow[] table = DataTableForPRE!.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			using (BridaZa.Stuff.Database.IDatabaseUse databaseUse = base.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
			{
				new karta_korp_pre_a_gTableAdapter
				{
					Connection = databaseUse.Connection
				}.Update(table);
			}
			DataTableForPRE!.AcceptChanges();
		}

		/// <inheritdoc />
		public override bool CreateDBData()
		{
			// Returns false; per-sphere rows are prepared by PrepareOneNewPreSphere instead.
			return false;
		}

		/// <inheritdoc />
		public override bool IsMyKartaMainId(int idKartaMain)
		{
			// The loop returns on its first pass, so only the first sphere is examined. It gives
			// false when that sphere's main row is missing, detached or deleted, and otherwise
			// whether its id matches; an empty list also gives false.
			foreach (KartaBadaniaPreSphere kartaBadaniaPreSphere in KartaBadaniaPreSpheres)
			{
				DataRowView kartaViewMain = kartaBadaniaPreSphere.KartaViewMain;
				if (kartaViewMain == null || kartaViewMain.Row.RowState == DataRowState.Detached || kartaViewMain.Row.RowState == DataRowState.Deleted)
				{
					return false;
				}
				return ((karta_mainRow)kartaViewMain.Row).id == idKartaMain;
			}
			return false;
		}

		/// <inheritdoc />
		public override void Remove()
		{
			// After the base removal, the first companion results card found among the study's
			// cards is removed as well. Then each sphere's Delete is called, and the document and
			// the PRE table are released.
			base.Remove();
			(from x in BadanieAC.StudyCards
			 where x is KartaBadaniaKartaPreP
			 select x).FirstOrDefault()?.Remove();
			foreach (KartaBadaniaPreSphere kartaBadaniaPreSphere in KartaBadaniaPreSpheres)
			{
				kartaBadaniaPreSphere!.Delete();
			}
			base.Dokument = null;
			DataTableForPRE!.RowChanged -= DataTableD_RowChanged;
			DataTableForPRE!.Dispose();
			KartaBadaniaPreSpheres.Clear();
		}

		/// <inheritdoc />
		public override IBadanieContentModelView BeforeShowEvent()
		{
			KartaBadaniaChoicePath? kartaBadaniaChoicePath = BadanieAC.KartaBadaniaChoicePath;
			// PathPRE is tested as a flag, so any path including it always leads to
			// PrepareDocument. Otherwise, an empty PRE table with a read-only or study-irrelevant
			// status shows a message, with the irrelevant status checked first; existing content
			// is reused if present.
			if (kartaBadaniaChoicePath == null || (kartaBadaniaChoicePath.CurrentPathType & KartaPathType.PathPRE) != KartaPathType.PathPRE)
			{
				if (DataTableForPRE!.Count == 0 && (IsReadOnly & (DocumentOpenStatus.ReadOnly | DocumentOpenStatus.StudyIrrelevant)) != 0)
				{
					if (IsReadOnly.HasFlag(DocumentOpenStatus.StudyIrrelevant))
					{
						return new BCC_MessageBox(LanguageDict.GetText("txtKartaNieBralaUdzialu", base.Title));
					}
					return new BCC_MessageBox(LanguageDict.GetText("txtBadanieDoOdczytu"));
				}
				if (BadanieContent != null)
				{
					return BadanieContent;
				}
			}
			// PrepareDocument returns early when a document already exists, so the existing
			// document is returned in that case.
			BadanieContent = null;
			PrepareDocument();
			return base.Dokument!;
		}

		/// <summary>
		/// Przygotowuje nowe karty PRE dla sfer w badaniu
		/// </summary>
		public void PrepareNewPreSpheres()
		{
			// When the study lists sphere keys in SphereForGenerateCardPRE, only those spheres are
			// prepared; otherwise every schema sphere is passed, and PrepareOneNewPreSphere skips
			// those without HasPre. First throws if a key has no matching sphere.
			if (BadanieAC.SphereForGenerateCardPRE.Count > 0)
			{
				{
					foreach (string sphereKey in BadanieAC.SphereForGenerateCardPRE)
					{
						KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere = BadanieAC.DocumentSchemaManager!.Spheres!.First((KDocuments.BridaZa.Schema.DocumentElements.Sphere x) => x.Type == sphereKey);
						if (sphere != null)
						{
							PrepareOneNewPreSphere(sphere);
						}
					}
					return;
				}
			}
			foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere2 in BadanieAC.DocumentSchemaManager!.Spheres!)
			{
				PrepareOneNewPreSphere(sphere2);
			}
		}

		private void PrepareOneNewPreSphere(KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere)
		{
			if (!sphere.HasPre)
			{
				return;
			}
			// Existing entries are matched by reference and reused, so repeated calls add no
			// second main row for a sphere. A new main row gets numer set to the sphere's numeric
			// type, matching the filter in LoadCardFromBase.
			KartaBadaniaPreSphere? kartaBadaniaPreSphere = KartaBadaniaPreSpheres.FirstOrDefault((KartaBadaniaPreSphere x) => x.Sphere == sphere);
			DataRowView? rowKarta = null;
			if (kartaBadaniaPreSphere == null)
			{
				KartaBadania.PrepareDBData(this, out rowKarta, out var datyBadan);
				rowKarta["numer"] = sphere.TypeAsInt;
				kartaBadaniaPreSphere = new KartaBadaniaPreSphere(sphere, rowKarta, datyBadan, null);
				KartaBadaniaPreSpheres.Add(kartaBadaniaPreSphere);
			}
			CheckAndPreparePreRowView(kartaBadaniaPreSphere);
		}

		private void CheckAndPreparePreRowView(KartaBadaniaPreSphere preSphere)
		{
			if (preSphere == null)
			{
				PrepareOneNewPreSphere(preSphere.Sphere);
			}
			else
			{
				// A sphere that already has a PRE row keeps it. Otherwise a new row is added
				// through the default view, with the first character of the sphere type in sfera
				// and the main row id in id_karty.
				if (preSphere.KartaViewPREAG != null)
				{
					return;
				}
				DataTableForPRE!.RowChanged -= DataTableD_RowChanged;
				DataTableForPRE!.RowChanged += DataTableD_RowChanged;
				DataRowView dataRowView = DataTableForPRE!.DefaultView.AddNew();
				dataRowView["sfera"] = preSphere.Sphere.Type![0];
				dataRowView["id_karty"] = preSphere.KartaViewMain["id"];
				// For each level with a non-negative PreTestId whose column "A{id}_result" exists
				// in the age table, values are copied by age position. The n-th age fills "P" + n
				// from this sphere's age-table row whose Age equals that age's code name; for
				// example, PreTestId 3 and the second age read A3_result into P2. Levels run last
				// to first, so when several write the same P column, the first level's value
				// remains.
				for (int num = preSphere.Sphere.Levels!.Count - 1; num >= 0; num--)
				{
					KDocuments.BridaZa.Schema.DocumentElements.Level level = preSphere.Sphere.Levels![num];
					string columnName = "A" + level.PreTestId + "_result";
					if (level.PreTestId < 0 || BadanieAC?.DataTableForKartAC?.Columns?.Contains(columnName) == false || BadanieAC?.DocumentSchemaManager?.AgeCollection == null)
					{
						continue;
					}
					DataRow[] array = BadanieAC.DataTableForKartAC!.Select("Sphere = '" + preSphere.Sphere.Type + "'", null, DataViewRowState.CurrentRows);
					KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection ageCollection = BadanieAC.DocumentSchemaManager!.AgeCollection!;
					for (int num2 = 0; num2 < ageCollection.Ages!.Count; num2++)
					{
						KDocuments.BridaZa.Schema.DocumentElements.Age age = ageCollection.Ages![num2];
						string text = "P" + (num2 + 1);
						if (DataTableForPRE!.Columns!.Contains(text))
						{
							DataRow dataRow = array.FirstOrDefault((DataRow x) => x["Age"]?.ToString() == age.AgeCodeName);
							if (dataRow != null)
							{
								dataRowView[text] = dataRow[columnName];
							}
						}
					}
				}
				// EndEdit commits the new row into the table before the view is stored on the
				// sphere.
				dataRowView.EndEdit();
				preSphere.KartaViewPREAG = dataRowView;
			}
		}

		/// <inheritdoc />
		public override void PrepareDocument()
		{
			// An existing document is reused; it is rebuilt only after Dokument has been set to
			// null, as Remove does.
			if (base.Dokument != null)
			{
				return;
			}
			if (KartaBadaniaPreSpheres.Count == 0)
			{
				PrepareNewPreSpheres();
			}
			// For each sphere, sections are added in order: page header, card identity block, one
			// level field per level with a matching pre test (last level first), and a comments
			// block bound to P_comments of the PRE row.
			KDokument kDokument = new KDokumentWithAutoDataContext(this);
			ElementList.Clear();
			foreach (KartaBadaniaPreSphere kartaBadaniaPreSphere in KartaBadaniaPreSpheres)
			{
				PageHeader pageHeader = new PageHeader(this)
				{
					SubTitleVisible = Visibility.Collapsed,
					PageTitle = kartaBadaniaPreSphere.Sphere.Title!.ToUpper(),
					PageCode = base.BadanieAC!.TypBadaniaString + "-PRE-" + kartaBadaniaPreSphere.Sphere.Type
				};
				pageHeader.PageId = base.BadanieAC!.CurrentBadanieRow["ordinal_study_number"]!.ToString();
				kDokument.AddSekcje(pageHeader.GetKSekcja(), null);
				CardDocumentId sekcja = new CardDocumentId
				{
					DataContext = this,
					KartaMainRowView = kartaBadaniaPreSphere.KartaViewMain,
					DateTable = kartaBadaniaPreSphere.DatyBadan
				};
				kDokument.AddSekcje(sekcja.GetListOfSekcje(), null);
				Card_PreXX_LevelField card_PreXX_LevelField = null;
				// Ensures the PRE row exists before the level fields bind to KartaViewPREAG.
				CheckAndPreparePreRowView(kartaBadaniaPreSphere);
				for (int num = kartaBadaniaPreSphere.Sphere.Levels!.Count - 1; num >= 0; num--)
				{
					KDocuments.BridaZa.Schema.DocumentElements.Level level = kartaBadaniaPreSphere.Sphere.Levels![num];
					if (level.PreTestId >= 0 && level?.Tests?.FirstOrDefault((KDocuments.BridaZa.Schema.DocumentElements.Test x) => x.Id == level.PreTestId) is KDocuments.BridaZa.Schema.DocumentElements.Test element)
					{
						DataContextForCardDTestField dataContextForCardDTestField = new DataContextForCardDTestField
						{
							Test = element,
							DataRowView = kartaBadaniaPreSphere.KartaViewPREAG
						};
						ElementList.Add(dataContextForCardDTestField);
						card_PreXX_LevelField = new Card_PreXX_LevelField
						{
							DataContext = dataContextForCardDTestField,
							BadanieAC = BadanieAC
						};
						KSekcja sekcja2 = new KSekcja(card_PreXX_LevelField, true)
						{
							OptionsAutoTopBorder = 2.0
						};
						kDokument.AddSekcje(sekcja2, null);
					}
				}
				// The last field added belongs to the lowest-index level with a pre test; it gets
				// a bottom border of 1, while the comments block below gets a top border of 0.
				if (card_PreXX_LevelField != null)
				{
					card_PreXX_LevelField.cap_elem13.BorderThickness = new Thickness(card_PreXX_LevelField.cap_elem13.BorderThickness.Left, card_PreXX_LevelField.cap_elem13.BorderThickness.Top, card_PreXX_LevelField.cap_elem13.BorderThickness.Right, 1.0);
				}
				CardComments cardComments = new CardComments
				{
					MinHeight = 100.0,
					IsTabStop = true
				};
				cardComments.BindUwagiText(kartaBadaniaPreSphere.KartaViewPREAG, "P_comments");
				cardComments.uwagiBorder.BorderThickness = new Thickness(cardComments.uwagiBorder.BorderThickness.Left, 0.0, cardComments.uwagiBorder.BorderThickness.Right, cardComments.uwagiBorder.BorderThickness.Bottom);
				KSekcja sekcja3 = new KSekcja(cardComments, true)
				{
					OptionsAutoTopBorder = 2.0,
					OptionsStarHeight = 1.0,
					HideBBWhenStarOnPage = false
				};
				kDokument.AddSekcje(sekcja3, null);
			}
			// Read-only state is updated before the pages are created, and the document is
			// assigned only after CreatePages.
			kDokument.FooterCreator = FooterCreator;
			UpdateReadOnlyWhenIsPositiveResult();
			kDokument.CreatePages();
			base.Dokument = kDokument;
		}
	}
}
