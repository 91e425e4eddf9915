/*
 * Shared view model for every DJ card. Besides the study's main card row, each card keeps a row in
 * the card-specific table chosen by its code, joined through id_karty. CreateDBData creates that
 * row, LoadCard_DJ_FromBase finds it, SaveCardToBase prepares it for storing and Remove deletes
 * it. The printable document is built once, on demand, from a header section, the sections
 * generated from the page that matches the card code, and a footer on each page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;

using DalbeBex.Content.Documents;
using DalbeBex.Common;

using BridaZa.Documents.Views.Cards;
using KSekcjaGenerator = BridaZa.DataGov.DJ.KSekcje.KartaBadaniaDjKSekcjaGenerator;
using BridaZa.DataGov.DJ.KSekcje;

using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.DJ
{
	public class KartaBadaniaDJ_ViewModel : KartaBadania
	{
		public KartaBadaniaDJ_ViewModel()
			: base(null, "", "", 0)
		{
			// Konstruktor tylko dla kopilatora XAML
		}
		public KartaBadaniaDJ_ViewModel(BadanieKODJ badanie, string kartaCodes)
			: base(badanie, kartaCodes, kartaCodes, 0)
		{
		}
		public BadanieKODJ BadanieDJ { get => (BadanieKODJ)Badanie; }
		public DataRowView SpecificDataRow { set { specificDataRow = value; OnPropertyChanged(nameof(SpecificDataRow)); } get { return specificDataRow; } }
		private DataRowView specificDataRow;

		public override IBadanieContentModelView BeforeShowEvent()
		{
			if (this.Dokument == null)
			{
				// The document is built on first display and reused afterwards.
				PrepareDocument();
			}
			this.BadanieContent = this.Dokument;
			return this.BadanieContent;
		}

		public override void PrepareDocument()
		{
			// The data row must exist first, because the page's bindings read SpecificDataRow
			// through DataContext.
			CreateDBData();
			var thisDokument = new KDokumentWithAutoDataContext(this);
			thisDokument.FooterCreator = FooterCreator;
			this.Dokument = thisDokument;

			PageHeader header = new PageHeader(this);
			header.PageCode = this.KartaCode;
			header.PageId = this.Badanie.CurrentBadanieRow.ordinal_study_number;
			this.Dokument.AddSekcje(header.GetKSekcja());
			Page page = null;
			bool hasAddedBy = true;
			// The code string chooses the page and the title; only DJ-4 turns off the added-by
			// part of the generated sections.
			switch (this.KartaCode)
			{
				case "DJ-1":
					page = new KartaBadaniaDj_1();
					header.PageTitle = "OCENA RYZYKA JĄKANIA - KARTA DLA RODZICÓW";
					break;
				case "DJ-2.1":
					page = new KartaBadaniaDj_21();
					header.PageTitle = "KARTA PODSTAWOWYCH INFORMACJI";
					break;
				case "DJ-2.2":
					page = new KartaBadaniaDj_22();
					header.PageTitle = "WYWIAD Z RODZICAMI/OPIEKUNAMI DZIECKA";
					break;
				case "DJ-3":
					page = new KartaBadaniaDj_3();
					header.PageTitle = "KARTA WYWIADU Z DZIECKIEM";
					break;
				case "DJ-4":
					page = new KartaBadaniaDj_4();
					header.PageTitle = "OPISZ SWOJE DZIECKO";
					hasAddedBy = false;
					break;
				case "DJ-5":
					page = new KartaBadaniaDj_5();
					header.PageTitle = "KARTA AUTOEWALUACJI DLA RODZICÓW";
					break;
				case "DJ-6":
					page = new KartaBadaniaDj_6();
					header.PageTitle = "OBSERWACJA NAUCZYCIELA PRZEDSZKOLA";
					break;
				case "DJ-7":
					page = new KartaBadaniaDj_7();
					header.PageTitle = "KARTA BADANIA JĄKANIA";
					break;
				case "DJ-8.1;8.2":
					page = new KartaBadaniaDj_8();
					header.PageTitle = "KARTA PODSUMOWANIA";
					break;
			}
			page.DataContext = this;
			this.Dokument.AddSekcje(KSekcjaGenerator.GetListOfKSekcja(page, this, hasAddedBy));
			this.Dokument.CreatePages(false);
		}
		protected override FrameworkElement FooterCreator()
		{
			return new KartaBadaniaDJPageFooter();
		}

		public override bool CreateDBData()
		{
			bool created = base.CreateDBData();
			if (this.SpecificDataRow == null)
			{
				// A fresh row is linked to the main card row and committed to its table;
				// AcceptChanges then marks it Unchanged, so an untouched new card has no pending
				// change in its specific row.
				this.SpecificDataRow = this.BadanieDJ.Get_DJ_DataTable(this.KartaCode).DefaultView.AddNew();
				if (SpecificDataRow != null)
				{
					this.SpecificDataRow["id_karty"] = this.DbKartaMainRow["id"];
					this.SpecificDataRow.EndEdit();
				}
				this.SpecificDataRow.Row.AcceptChanges();
				created = true;
			}
			return created;
		}
		public override void LoadCardFromBase()
		{
		}

		#region Wczytywanie/zapisywanie danych do/z bazy

		public void LoadCard_DJ_FromBase(int kartaMainId)
		{
			// Dane kart medycznych
			LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "id='" + kartaMainId.ToString() + "'",
				out DataRowView kartaMainRowView, out badanieDataSet.daty_badanDataTable datyBadan);

			this.KartaMainRowView = kartaMainRowView;
			this.DatyBadan = datyBadan;
			if (KartaMainRowView != null)
			{
				// The specific table is chosen by the stored card type with spaces trimmed, and
				// the row is the one whose id_karty matches the main row id.
				this.SpecificDataRow = WPFCommonFunctions.FindRowViewF(
					BadanieDJ.Get_DJ_DataTable(this.DbKartaMainRow.typ_karty.Trim()).DefaultView,
					"id_karty", (int)this.DbKartaMainRow["id"]);
			}
		}

		public override void SaveCardToBase()
		{
			base.SaveCardToBase();
			if (SpecificDataRow != null)
			{
				// Zapisanie informacji o specyficznej karcie
				if (SpecificDataRow.Row.RowState != DataRowState.Unchanged)
				{
					// A negative id is taken as a row not yet in the database: resetting its state
					// and calling SetAdded makes it count as an insert.
					if ((int)SpecificDataRow["id"] < 0)
					{
						SpecificDataRow.Row.AcceptChanges();
						SpecificDataRow.Row.SetAdded();
					}
					// id_karty is brought in line with the main row id once the base save has run.
					if ((int)SpecificDataRow["id_karty"] != DbKartaMainRow.id)
					{
						SpecificDataRow["id_karty"] = DbKartaMainRow.id;
					}
				}
			}
		}

		#endregion


		public override void Remove()
		{
			if (SpecificDataRow != null)
			{
				// The specific row is deleted before the base removal and the reference is
				// cleared, so a later CreateDBData would create a new one.
				SpecificDataRow.Delete();
				SpecificDataRow = null;
			}
			base.Remove();
		}
	}
}
