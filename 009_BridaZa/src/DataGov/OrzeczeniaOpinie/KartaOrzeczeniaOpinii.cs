/*
 * Runs one card of a ruling or opinion document. It picks a view by the document type, turns that
 * view's content into document sections after a shared committee section, and keeps the data in
 * one row of karta_orzeczenia_opinie and two zespol_osob tables (chair and members, told apart by
 * a funkcja string). A new card gets its rows from CreateDBData, a stored one from
 * LoadCardFromBase, and SaveCardToBase writes all three back under the card's id.
 * OrzeczeniaOpinieHints supplies fixed dotted strings for the views.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section;
using BridaZa.Authentication.Users;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using badanieDataSetTableAdapters = BridaZa.Documents.badanieDataSetTableAdapters;

namespace BridaZa.DataGov.OrzeczeniaOpinie
{
    /// <summary>
    /// Card that adds the committee tables and the type-specific view on top of the shared
    /// KartaBadania card lifecycle.
    /// </summary>
    class KartaOrzeczeniaOpinii : KartaBadania
    {
        public const int MinHeightOfFirstBodyPart_Area = 60;

        /// <summary>
        /// View chosen in PrepareDocument from Badanie.TypBadania; GetKSekcje splits its content
        /// into sections.
        /// </summary>
        private FrameworkElement OOView;
		
        /// <summary>
        /// The card's single karta_orzeczenia_opinie row, tied to the main card row through
        /// id_karty.
        /// </summary>
        private DataRowView rowViewOO;
        public DataRowView RowViewOO
		{
			private set
			{
				// Skipping equal values means assigning the same row again raises no
				// PropertyChanged.
				if (Object.Equals(rowViewOO, value)) return;
                rowViewOO = value;
				OnPropertyChanged();
			}
			get { return rowViewOO; }
		}

        /// <summary>
        /// Holds only zespol_osob rows whose funkcja is przewodniczacyFunkcjaName; the member table
        /// below holds those with czlonekFunkcjaName.
        /// </summary>
        private badanieDataSet.zespol_osobDataTable przewodniczacyZespoluTable;

        private badanieDataSet.zespol_osobDataTable czlonkowieZespoluTable;

        public badanieDataSet.zespol_osobDataTable PrzewodniczacyZespoluTable
        {
            protected set
            {
                if (Object.Equals(przewodniczacyZespoluTable, value)) return;
                przewodniczacyZespoluTable = value;
                OnPropertyChanged();
            }
            get { return przewodniczacyZespoluTable; }
        }
        public badanieDataSet.zespol_osobDataTable CzlonkowieZespoluTable
        {
            protected set
            {
                if (Object.Equals(czlonkowieZespoluTable, value)) return;
                czlonkowieZespoluTable = value;
                OnPropertyChanged();
            }
            get { return czlonkowieZespoluTable; }
        }

        /// <summary>
        /// Stored in the shared zespol_osob table's funkcja column: loads filter on it and saves
        /// stamp it, so chair and member rows never mix.
        /// </summary>
        private const string przewodniczacyFunkcjaName = "przewodniczacy-zespolu";

        private const string czlonekFunkcjaName = "czlonek-zespolu";

        /// <summary>
        /// Filled once in the constructor and read by UserListForCzlonkowieZespolu.
        /// </summary>
        UsersListAccess userListForCzlonkowieZespolu;
        
        public KartaOrzeczeniaOpinii(OrzeczenieOpinia badanie, string kartaCode, string title)
            : base(badanie, kartaCode, title, 0)
        {
            // Runs a database query as the card is built, using the study's provider and patient
            // id.
            FillUserListForCzlonkowieZespolu();
        }

        public override IBadanieContentModelView BeforeShowEvent() // basic initialization
        {
            // Sections and view are built only on the first call; later calls reuse the same
            // Dokument, so its bound data is kept.
            if (Dokument == null) // don't initialize every time when user comes back to this card
            {
                PrepareDocument(); // document is created here.
            }

            base.BadanieContent = Dokument;
            return base.BadanieContent;
        }

        public override void PrepareDocument()
        {
            Dokument = new KDokumentWithAutoDataContext(this);

             // Independent checks on the type; each listed type sets its own view, and any other
             // type leaves OOView as it was.
             if(Badanie.TypBadania == DocumentType.OPOKS)
                OOView = new Views.OrzeczeniePOKSView();

             if (Badanie.TypBadania == DocumentType.OBPKS) 
             	 OOView = new Views.OrzeczenieBPKSView();

             if (Badanie.TypBadania == DocumentType.OOUKS) 
             	 OOView = new Views.OrzeczenieOUKSView();

             if (Badanie.TypBadania == DocumentType.OPOIORPP)
             	 OOView = new Views.OrzeczeniePOIORPPView();

             if (Badanie.TypBadania == DocumentType.OBPIORPP)
             	 OOView = new Views.OrzeczenieBPIORPPView();

             if (Badanie.TypBadania == DocumentType.OOUIORPP)
             	 OOView = new Views.OrzeczenieOUIORPPView();

             if (Badanie.TypBadania == DocumentType.OPOIN)
             	 OOView = new Views.OrzeczeniePOINView();

             if (Badanie.TypBadania == DocumentType.OBPIN)
             	 OOView = new Views.OrzeczenieBPINView();

             if (Badanie.TypBadania == DocumentType.OOUIN)
             	 OOView = new Views.OrzeczenieOUINView();

             if (Badanie.TypBadania == DocumentType.OPOZRW)
             	 OOView = new Views.OrzeczeniePOZRWView();

             if (Badanie.TypBadania == DocumentType.OBPZRW)
             	 OOView = new Views.OrzeczenieBPZRWView();

             if (Badanie.TypBadania == DocumentType.OOUZRW)
             	 OOView = new Views.OrzeczenieOUZRWView();

             if(Badanie.TypBadania == DocumentType.OPOWWRD)
                 OOView = new Views.OpiniaPOWWRDView();

             if(Badanie.TypBadania == DocumentType.OBPWWRD)
                 OOView = new Views.OpiniaBPWWRDView();

             // The view's bindings resolve against this card, e.g. RowViewOO, Przewodniczacy and
             // UserListForCzlonkowieZespolu.
             OOView.DataContext = this;

            // The committee (chair and members) is one section, the same for every layout, before
            // the layout's own sections.
            Dokument.AddSekcje(new KSekcja(new Views.Items.OOZespol()), this);
            Dokument.AddSekcje(GetKSekcje(), this); // texts assigment code 
        }

        /// <summary>
        /// Builds sections only when OOView is a UserControl whose content is a StackPanel named
        /// "structs"; otherwise the list is empty. Children of "structs" are handled in order: an
        /// IKSekcjaGetter gives its own sections, a UserControl holding a StackPanel named
        /// "container" gives one section per child, any other UserControl gives one section of its
        /// content, and anything else becomes one section. Example: a getter returning 2 sections,
        /// a container of 3, and a TextBlock yield 6 sections in that order.
        /// </summary>
        private List<KSekcja> GetKSekcje()
        {
            List<KSekcja> ksekcje = new List<KSekcja>();
            if (OOView is UserControl)
            {
                var ucOO = ((UserControl)OOView).Content as FrameworkElement;
                if (ucOO is StackPanel && ucOO.Name == "structs")
                {
                    foreach (FrameworkElement stack_child in ((StackPanel)ucOO).Children)
                    {
                        IKSekcjaGetter skg = stack_child as IKSekcjaGetter;
                        if (skg != null)
                        {
                            ksekcje.AddRange(skg.GetSections());
                        }
                        else if (stack_child is UserControl)
                        {
                            var gs = ((UserControl)stack_child).Content as FrameworkElement;
                            if (gs is StackPanel && gs.Name == "container")
                            {
                                foreach (FrameworkElement child in ((StackPanel)gs).Children)
                                {
                                    ksekcje.Add(new KSekcja(child));
                                }
                            }
                            else
                            {
                                ksekcje.Add(new KSekcja(gs));
                            }
                        }
                        else ksekcje.Add(new KSekcja(stack_child));
                    }
                }
            }
            return ksekcje;
        }

        /// <summary>
        /// Adds this card's row and empty committee tables only when a main row exists and no row
        /// was made yet, so a second call adds no duplicate; returns true then, else the base
        /// result.
        /// </summary>
        public override bool CreateDBData()
        {
            var ret = base.CreateDBData();
            if (KartaMainRowView != null && this.RowViewOO == null)
            {
                RowViewOO = Badanie.datasetBadanie.karta_orzeczenia_opinie.DefaultView.AddNew();
                RowViewOO["id_karty"] = KartaMainRowView["id"];

                // A row made by DataView.AddNew stays pending until EndEdit; without this it would
                // not be in the table when SaveCardToBase calls Update.
                RowViewOO.EndEdit();

                CreatePrzewodniczacyZespolu();
                CreateCzlonkowieZespolu();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Reloads this card's row and both committee tables from the database; the committee
        /// tables are replaced by new instances each time.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                using (IDatabaseUse usage = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var okno_tadapter = new badanieDataSetTableAdapters.karta_orzeczenia_opinieTableAdapter();
                    okno_tadapter.Connection = usage.Connection;
                    okno_tadapter.FillByIdKarty(Badanie.datasetBadanie.karta_orzeczenia_opinie, DbKartaMainRow.id);
                }
                // With no stored row, RowViewOO keeps its earlier value.
                if (Badanie.datasetBadanie.karta_orzeczenia_opinie.Count > 0)
                    this.RowViewOO = Badanie.datasetBadanie.karta_orzeczenia_opinie.DefaultView[0];
                LoadPrzewodniczacyZespolu();
                LoadCzlonkowieZespolu();
            }
        }

        /// <summary>
        /// Saves only when both the stored main row and this card's row exist: the card row first,
        /// then chair and member rows through one zespol_osob adapter on the same connection.
        /// </summary>
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if (DbKartaMainRow != null && RowViewOO != null)
            {
                using (IDatabaseUse usage = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var okno_tadapter = new badanieDataSetTableAdapters.karta_orzeczenia_opinieTableAdapter();
                    okno_tadapter.Connection = usage.Connection;
                    // Reassigns the link so the row points at the id of the stored main row.
                    RowViewOO["id_karty"] = DbKartaMainRow.id;
                    okno_tadapter.Update(Badanie.datasetBadanie.karta_orzeczenia_opinie);

                    var zespolTadapter = new badanieDataSetTableAdapters.zespol_osobTableAdapter() { Connection = usage.Connection };

                    if(PrzewodniczacyZespoluTable != null)
                    {
                        foreach (var row in PrzewodniczacyZespoluTable)
                        {
                            // Fields of a deleted row cannot be written, and deleted rows only
                            // need their delete sent by Update.
                            if (row.RowState != DataRowState.Deleted)
                            {
                                row.id_karty = DbKartaMainRow.id;
                                // Stamping funkcja here means rows added from the view need not
                                // set it, and LoadPrzewodniczacyZespolu finds them again.
                                row.funkcja = przewodniczacyFunkcjaName;
                            }
                        }
                    }
                    zespolTadapter.Update(PrzewodniczacyZespoluTable);

                    if (CzlonkowieZespoluTable != null)
                    {
                        foreach (var row in CzlonkowieZespoluTable)
                        {
                            if (row.RowState != DataRowState.Deleted)
                            {
                                row.id_karty = DbKartaMainRow.id;
                                row.funkcja = czlonekFunkcjaName;
                            }
                        }
                    }
                    zespolTadapter.Update(CzlonkowieZespoluTable);
                }
            }
        }

        protected void CreatePrzewodniczacyZespolu()
        {
            // Named from the card id and Title, e.g. id 42 and Title "A" give
            // "przewodniczacy42-A"; DataSet.Tables.Add rejects a name already in the set.
            PrzewodniczacyZespoluTable = new badanieDataSet.zespol_osobDataTable() { TableName = "przewodniczacy" + DbKartaMainRow.id.ToString() + "-" + Title };
            Badanie.datasetBadanie.Tables.Add(PrzewodniczacyZespoluTable);
        }

        protected void CreateCzlonkowieZespolu()
        {
            CzlonkowieZespoluTable = new badanieDataSet.zespol_osobDataTable() { TableName = "zespolOsob" + DbKartaMainRow.id.ToString() + "-" + Title };
            Badanie.datasetBadanie.Tables.Add(CzlonkowieZespoluTable);
        }
        
        protected void LoadPrzewodniczacyZespolu()
        {
            using (IDatabaseUse usage = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                // Uses "<" in the name and, unlike CreatePrzewodniczacyZespolu, does not add the
                // table to the dataset.
                PrzewodniczacyZespoluTable = new badanieDataSet.zespol_osobDataTable() { TableName = "przewodniczacy" + DbKartaMainRow.id.ToString() + "<" + Title };
                var zespolTAdapter = new badanieDataSetTableAdapters.zespol_osobTableAdapter() { Connection = usage.Connection };
                // Reads only rows of this card whose funkcja marks the chair.
                zespolTAdapter.FillByIdKartyAndFunkcja(PrzewodniczacyZespoluTable, DbKartaMainRow.id, przewodniczacyFunkcjaName); 
            }
        }

        protected void LoadCzlonkowieZespolu()
        {
            using (IDatabaseUse usage = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var zespolTAdapter = new badanieDataSetTableAdapters.zespol_osobTableAdapter();
                zespolTAdapter.Connection = usage.Connection;
                CzlonkowieZespoluTable = new badanieDataSet.zespol_osobDataTable() { TableName = "zespolOsob" + DbKartaMainRow.id.ToString() + "<" + Title };
                // Reads only rows of this card whose funkcja marks a member.
                zespolTAdapter.FillByIdKartyAndFunkcja(CzlonkowieZespoluTable, DbKartaMainRow.id, czlonekFunkcjaName);
            }
        }

        /// <summary>
        /// GetChanges returns null when a table has no added, changed or deleted rows; the first
        /// table with changes returns true at once, disposing its copy, and only when neither has
        /// changes does the base decide.
        /// </summary>
        public override bool HasChanges()
        {
            if (PrzewodniczacyZespoluTable != null)
            {
                var cPrzewodniczacyt = PrzewodniczacyZespoluTable.GetChanges();
                if (cPrzewodniczacyt != null && cPrzewodniczacyt.Rows.Count > 0)
                {
                    cPrzewodniczacyt.Dispose();
                    return true;
                }
            }

            if (CzlonkowieZespoluTable != null)
            {
                var cCzlonkowiet = CzlonkowieZespoluTable.GetChanges();
                if (cCzlonkowiet != null && cCzlonkowiet.Rows.Count > 0)
                {
                    cCzlonkowiet.Dispose();
                    return true;
                }
            }
            return base.HasChanges();
        }

        public override void CloseKartaBadania()
        {
            // Dropping these references makes the next use of the card start from CreateDBData or
            // LoadCardFromBase.
            RowViewOO = null;
            PrzewodniczacyZespoluTable = null;
            CzlonkowieZespoluTable = null;

            base.CloseKartaBadania();
        }

        /// <summary>
        /// The chair's name, in the one row of PrzewodniczacyZespoluTable; the row is made when a
        /// chair is first chosen.
        /// </summary>
        public string Przewodniczacy
        {
            // Null when the table is not set up or has no row.
            get { return PrzewodniczacyZespoluTable?.FirstOrDefault()?.imie_nazwisko; }
            set
            {
                // The table must already exist, so CreateDBData or LoadCardFromBase has to run
                // before the view sets a chair; later sets overwrite the first row's name.
                var row = PrzewodniczacyZespoluTable.FirstOrDefault();
                if (row == null)
                    PrzewodniczacyZespoluTable.AddRow(row = PrzewodniczacyZespoluTable.NewTypedRow());
                row.imie_nazwisko = value;
            }
        }

        public IReadOnlyList<string> UserListForCzlonkowieZespolu
        {
            get
            {
                // Builds a new list on every read, with each user name once even if several users
                // share it.
                return userListForCzlonkowieZespolu.UserList
                    .Select(x => x.Name)
                    .Distinct()
                    .ToList();
            }

        }

        private void FillUserListForCzlonkowieZespolu()
        {
            userListForCzlonkowieZespolu = new UsersListAccess();
            // Asks for users with the committee-member functionality for this database provider
            // and patient.
            userListForCzlonkowieZespolu.FillDataFromDB(BridaZa.Stuff.Providers.Users.Functionalities.CzlonkowieZespoluOrzeczeniaOpinii, Badanie.DatabaseProvider, Badanie.PatientID);
        }
    }
    
    /// <summary>
    /// Blank dotted lines for the views: the static strings are built once and shared by every
    /// instance, and instance properties expose them to bindings.
    /// </summary>
    public class OrzeczeniaOpinieHints
    {
        private static string _fullDoubleLineDots = new string('.', 155) + Environment.NewLine + new string('.', 155);
        private static string _fullLineDots = new string('.', 155);
        private static string _halfLineDots = new string('.', 73);

        public string FullDoubleLineDots
        {
            get
            {
                return _fullDoubleLineDots;
            }
        }
        public string FullLineDots
        {
            get
            {
                return _fullLineDots;
            }
        }
        public string HalfLineDots
        {
            get
            {
                return _halfLineDots;
            }
        }
    }
}
