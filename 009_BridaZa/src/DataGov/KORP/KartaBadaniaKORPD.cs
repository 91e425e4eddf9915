/*
 * Builds, shows and stores the KORP-D card of a KORP study. BeforeShowEvent uses the study's
 * analysis result and its SferyForKorpD map to choose between a message, a generate dialog and the
 * finished document. PrepareDocument walks each sphere's items marked "-" through KorpAbility
 * attempts, finds or creates one karta_korp_pre_a_g row per group and sphere, and lays out header,
 * category, field and comment sections. RowViewD is the shared list of those rows:
 * LoadCardFromBase fills it from the database, PrepareDocument adds to it, SaveCardToBase writes
 * changed rows and Delete marks them deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.DJ.KSekcje;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Elementy.Constans;
using BridaZa.DataGov.KORP.Interface;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.KORP
{
    using BadanieKORP = BridaZa.DataGov.KORP.Version.BadanieKORP;
    class KartaBadaniaKORPD : KartaBadania, IKartaGeneral
    {
        /// <summary>
        /// Passes the card code "KP-D" and title "KORP-D" to the base card; the study must be a
        /// BadanieKORP, because BadanieKORP casts Badanie without a check.
        /// </summary>
        public KartaBadaniaKORPD(BadanieKORP badanie)
            : base(badanie, "KP-D", "KORP-D")
        {
        }

        protected BadanieKORP BadanieKORP { get { return (BadanieKORP)Badanie; } }


        #region implementation of IKartaGeneral
        /// <summary>
        /// Rows of karta_korp_pre_a_g, one per group and sphere, that back the fields and comment
        /// boxes of the built document.
        /// </summary>
        List<DataRowView> _rowViewD = new List<DataRowView>();
        public List<DataRowView> RowViewD
        {
            get { return _rowViewD; }
            // Raises change notification only when a different list instance is assigned, not when
            // items are added to the current list.
            private set
            {
                if (Equals(_rowViewD, value)) return;
                _rowViewD = value;
                OnPropertyChanged("RowViewD");
            }
        }

        private List<KSekcja_Sfera> _listSphere = new List<KSekcja_Sfera>();

        private List<KorpAbility> _abilities = new List<KorpAbility>();

        public List<KorpAbility> Abilities {
            get { return _abilities; }
            private set {
                if (Equals(_abilities, value)) return;
                _abilities = value;
                OnPropertyChanged("Abilities");
            }
        }

        #endregion

        #region Interfaces production

        /// <summary>
        /// Checks run in order: NoFill or NoCard shows the fill-first message; Finish with an empty
        /// SferyForKorpD shows the not-needed message; any other result shows the unfinished-study
        /// message. Only Finish with at least one sphere reaches the document.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (BadanieKORP.AnalysisCardResult == KORP_AnalysisResult.NoFill ||
                BadanieKORP.AnalysisCardResult == KORP_AnalysisResult.NoCard)
            {
                return BadanieContent = new BCC_MessageBox(Application.Current.FindResource("txtKORPDNeedFill")
                    .ToString().Replace("%1%", "KORP-D"));
            }
            if (BadanieKORP.AnalysisCardResult == KORP_AnalysisResult.Finish)
            {
                if (BadanieKORP.SferyForKorpD.Count == 0)
                    return BadanieContent =
                        new BCC_MessageBox(Application.Current.FindResource("txtKORPDNotNeed").ToString());
            }
            else
            {
                return BadanieContent =
                    new BCC_MessageBox(Application.Current.FindResource("txtKORPDNoEndStudy").ToString());
            }
            
            // With no built document and no stored rows the card has never been generated, so a
            // dialog is shown whose button builds it; when rows were loaded, the document is built
            // directly.
            if (Dokument == null)
            {
                if (RowViewD == null || RowViewD.Count == 0)
                {
                    BCC_NowaKarta dlg = new BCC_NowaKarta(Badanie) {
                        LastAnalysisCardName = BadanieKORP.LastAnalysisCardTitle,
                        TitleText = Application.Current.FindResource("txtKORPDCreate").ToString().Replace("%1%", "KORP-P"), 
                        ButtonText = "Wygeneruj KORP-D"
                    };
                    // The dialog's button is the only route from the empty state to
                    // PrepareDocument in this path.
                    dlg.btWygenerujKORPC.Click += BtWygenerujKORPD_Click;
                    return BadanieContent=dlg;
                }
                PrepareDocument();
            }

            BadanieContent = Dokument;
            return BadanieContent;
        }

        /// <summary>
        /// Edit setup runs before PrepareDocument, which creates missing group rows only when the
        /// open mode includes Edit; the study is then asked to refresh its current card so the new
        /// document is shown.
        /// </summary>
        void BtWygenerujKORPD_Click(object sender, RoutedEventArgs e)
        {
            BadanieKORP.SetCanEditForAnalysisCards();
            PrepareDocument();
            BadanieKORP.RefreshCurrentKartaBadania();
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
        }

        /// <summary>
        /// Replaces the current content with a yes/no question that uses the KORP-A activation
        /// texts from KartaBadaniaKORPA.
        /// </summary>
        private void btUaktywnijSciezkeKORPA_Click(object sender, RoutedEventArgs e)
        {
            BCC_UaktywnieniePytanie bcc = new BCC_UaktywnieniePytanie {
                AttentionText = KartaBadaniaKORPA.UakSciezkaA,
                MainTextTitle = KartaBadaniaKORPA.UakSciezkaAText
            };
            bcc.btTAK.Click += btTAK_Click;
            bcc.btNIE.Click += btNIE_Click;
            BadanieContent = bcc;
            Badanie.ChangeBadanieContent(BadanieContent);
        }

        /// <summary>
        /// Yes starts the KORP path activation task on the study.
        /// </summary>
        private void btTAK_Click(object s, RoutedEventArgs e)
        {
            BadanieKORP.TaskUaktywnijSciezkeKORP();
        }
        /// <summary>
        /// No discards the question by refreshing the study's current card.
        /// </summary>
        private void btNIE_Click(object sender, RoutedEventArgs e)
        {
            Badanie.RefreshCurrentKartaBadania();
        }

        #endregion

        #region Production
        public override void PrepareDocument()
        {
            // An age range of -1 means none has been set, so no document is built and Dokument
            // keeps its previous value.
            if (BadanieKORP.CurrentPrzedzialWiekowyInt == -1) return;

            base.PrepareDocument();

            new PoziomWiekowyKORP();
            PoziomWiekowyKORP.ConvertIntToString(BadanieKORP.CurrentPrzedzialWiekowyInt);

            PageHeader header = new PageHeader {
                PageCode=Title,
                PageTitle=Application.Current.FindResource("txtKORPDCardTitle").ToString()
            };
            header.docId.Text = BadanieKORP.CurrentBadanieRow.ordinal_study_number;

            // Kept in a field so RefreshDataContent can later update its date limits.
            _documentId=new CardDocumentId {
                KartaBadaniaRef = this
            };
            // FooterCreator is passed as a callback, so each page gets its own PageFooter.
            Dokument = new KDokument {
                FooterCreator=FooterCreator
            };
            Dokument.AddSekcje(header.GetKSekcja());
            Dokument.AddSekcje(_documentId.GetListOfSekcje());
            // Holds the sphere whose title section was added last, so one title section is written
            // per sphere even across the outer loop.
            char lastSphere = '\0';

            List<char> sphereList=BadanieKORP.SferyForKorpD.Keys.ToList();
            // Spheres are sorted by character code so sections appear in a fixed order regardless
            // of dictionary order.
            sphereList.Sort((x, y) => x.CompareTo(y));

            foreach (char item in sphereList)
            {
                IKorpAC sphere = BadanieKORP.SferyForKorpD[item];

                List<CardFieldSferaKORPD> csd=new List<CardFieldSferaKORPD>();

                // The ability set depends on the sphere, the age stored in its "<sphere>_age"
                // column and the card version; null means no fields for that sphere.
                KorpAbility abilities=BadanieKORP.GetAbility(item, sphere.ACRow[item +"_age"].ToString(),dbKartaMainRow.CardVersion);
                
                if (abilities != null)
                {
                    // Checks the six item columns, e.g. for sphere 'M' the columns "M1" to "M6";
                    // only items whose value is "-" produce fields.
                    for (int i = 1; i < 7; i++)
                    {
                        if (sphere.ACRow[item +""+ i].ToString() != "-") continue;

                        KorpAbilityAttempt attempted = abilities.GetAttempt(item + "" + i);
                        if (attempted == null) continue;
                        // The walk starts from the attempt after the matched one, and stops at the
                        // first attempt that is null or in another group.
                        attempted = KorpAbilityAttempt.GetYoungerAttempt(attempted);
                        if (attempted == null) continue;

                        int group = attempted.IdGroup;

                        while (attempted != null && attempted.IdGroup == group)
                        {
                            // A stored row is matched by both id_group and sphere, so the same
                            // group number in two spheres gives two rows.
                            DataRowView drv = RowViewD.FirstOrDefault(
                                x =>
                                (int) x.Row["id_group"] == group &&
                                x.Row["sfera"].ToString() == attempted.Parent.Sfera.ToString());
                            if (drv == null)
                            {
                                // New rows are created only in Edit open mode; in other modes an
                                // attempt with no stored row gets no field.
                                if ((Badanie.OpenMode & DocumentOpenMode.Edit) == DocumentOpenMode.Edit)
                                {
                                    Console.WriteLine("Tworze grupę " + group);
                                    drv = Badanie.datasetBadanie.karta_korp_pre_a_g.DefaultView.AddNew();
                                    drv["id_karty"]  = dbKartaMainRow.id;
                                    drv["id_group"] = group;
                                    drv["sfera"] = attempted.Parent.Sfera;
                                    // Links the new row to the attempt before EndEdit commits it
                                    // to the table.
                                    attempted.DataRowD = drv;
                                    drv.EndEdit();
                                }
                            }

                            if (drv != null)
                            {
                                CardFieldSferaKORPD cb=new CardFieldSferaKORPD();
                                RowViewD.Add(drv);
                                cb.SferaValue = attempted;
                                cb.DataContext = drv;
                                csd.Add(cb);
                            }
                            attempted = KorpAbilityAttempt.GetYoungerAttempt(attempted);
                        }
                    }
                }
                // Lays out the collected fields: a title section when the sphere changes, a
                // category header when the category id changes, then the field itself, with a
                // comment box after each group.
                if (csd.Count != 0)
                {
                    int tpCategory = -1;
                    int tpGroup = -1;
                    CardFieldSferaKORPD lastCSD = null;
                    foreach (CardFieldSferaKORPD item2 in csd)
                    {
                        // Fields whose attempt lacks a parent ability or grandparent sphere
                        // definition are skipped, because the title and categories come from those
                        // objects.
                        if(item2.SferaValue.Parent==null || item2.SferaValue.Parent.Parent==null) continue;
                        // tpGroup starts at -1 and is first set by the sphere title step, so no
                        // comment is added before the first group; e.g. groups 3,3,5 give a
                        // comment after the second field and another after the last.
                        if (tpGroup != item2.SferaValue.IdGroup && tpGroup>0)
                        {
                            tpGroup = item2.SferaValue.IdGroup;
                            AddComment(lastCSD, true);                            
                        }
                        if (item2.SferaValue.Parent.Sfera != lastSphere)
                        {
                            lastSphere = item2.SferaValue.Parent.Sfera;
                            KSekcja sek = KartaBadaniaDjKSekcjaGenerator.CreateKSekcjaAutoTB(new CardHeader
                            {
                                Title=item2.SferaValue.Parent.Parent.Title
                            }, null, 2, 2);
                            // Joins the sphere title to the next section when pages are laid out.
                            sek.OptionsConnectNext = true;
                            Dokument.AddSekcje(sek);
                            tpGroup = item2.SferaValue.IdGroup;
                        }

                        if (item2.SferaValue.CategoryId != tpCategory)
                        {
                            tpCategory = item2.SferaValue.CategoryId;
                            // A category id with no match in the sphere's Categories adds no
                            // header, but tpCategory still changes, so that id is not looked up
                            // again for the following fields.
                            KorpCategory kt=item2.SferaValue.Parent.Parent.Categories.FirstOrDefault(x => x.catId == tpCategory);
                            if (kt != null)
                            {
                                tpCategory = item2.SferaValue.CategoryId;
                                KSekcja sek = KartaBadaniaDjKSekcjaGenerator.CreateKSekcjaAutoTB(new KSekcja_KORPD_Header(){
                                    Tekst={Text=kt.title}
                                }, null, 2, 2);
                                Dokument.AddSekcje(sek);
                            }
                        }

                        Dokument.AddSekcje(KartaBadaniaDjKSekcjaGenerator.CreateKSekcjaAutoTB(item2, null, 2, 2));
                        lastCSD = item2;
                    }
                    // Closes the last group of this sphere; only the last sphere in sorted order
                    // gets the automatic bottom border.
                    AddComment(lastCSD, sphereList.Last()==item);
                }
            }
            // Pages are laid out only after all sections have been added.
            Dokument.CreatePages(false);
        }

        /// <summary>
        /// Adds a comment box bound to the "P_comments" column of the field's row; nothing is added
        /// when there is no field or no row.
        /// </summary>
        private void AddComment(CardFieldSferaKORPD dataContext, bool autoBottomBorder)
        {
            if (dataContext == null || dataContext.DataContext == null) return;
            CardComments cm = new CardComments {MinHeight = 100};
            cm.BindUwagiText(dataContext.DataContext, "P_comments");
            KSekcja _currentSek = new KSekcja(cm, true) {
                OptionsStarHeight = 1
            };
            _currentSek.PagePositionChangedEvent += Sek_PagePositionChangedEvent;
            // The border is drawn for a comment box that closes the card's last sphere; its bottom
            // thickness is set to 1.
            if (autoBottomBorder)
            {
                _currentSek.OptionsAutoBottomBorder = 2;
                cm.uwagiBorder.BorderThickness = new Thickness(cm.uwagiBorder.BorderThickness.Left,
                    cm.uwagiBorder.BorderThickness.Top, cm.uwagiBorder.BorderThickness.Right, 1);
            }
            Dokument.AddSekcje(_currentSek);
        }

        /// <summary>
        /// A comment box that is last on its page loses its bottom border, and the previous
        /// thickness is saved in its Tag under "LastBottonHeight" so it can be restored if layout
        /// later moves it off the page end.
        /// </summary>
        void Sek_PagePositionChangedEvent(KSekcja arg1, KSekcjaPositionInfo arg2)
        {
            CardComments cm = arg1.ControlElement as CardComments;
            if (cm == null) return;
            if (arg2.LastOnPage)
            {
                // Saving comes before zeroing the border, so the stored value is the thickness to
                // restore.
                TagExtensionCoder.SetTagParamValue(cm, "LastBottonHeight",cm.uwagiBorder.BorderThickness);
                cm.uwagiBorder.BorderThickness=new Thickness(cm.uwagiBorder.BorderThickness.Left,
                    cm.uwagiBorder.BorderThickness.Top, cm.uwagiBorder.BorderThickness.Right,0);
            }
            else
            {
                // Without a saved value there is nothing to restore, so the current border is left
                // as it is.
                if (cm.Tag == null || !cm.Tag.ToString().Contains("LastBottonHeight")) return;
                Thickness pos;

                TagExtensionCoder.GetTagParamValue(arg1.ControlElement.Tag.ToString(), "LastBottonHeight", out pos);
                cm.uwagiBorder.BorderThickness = pos;
            }
        }

        FrameworkElement FooterCreator()
        {
            return new PageFooter {
                PageCode = Title
            };
        }

        #endregion

        CardDocumentId _documentId;

        /// <summary>
        /// Does nothing until PrepareDocument has created _documentId; then sets its allowed study
        /// date range from the study's age group.
        /// </summary>
        public void RefreshDataContent()
        {
            if (_documentId == null) return;
            
            _documentId.MinDateStudy = ((BadanieKORP) Badanie).MinimalnaDataDlaGrupyWiekowej();
            _documentId.MaxDateStudy = ((BadanieKORP)Badanie).MaksymalnaDataDlaGrupyWiekowej();
        }
        #region Data base operation
        /// <summary>
        /// Calculates the age range when it is still negative, so PrepareDocument does not return
        /// early for a new card.
        /// </summary>
        public override bool CreateDBData()
        {
            bool utworzona = base.CreateDBData();
            if(BadanieKORP.CurrentPrzedzialWiekowyInt<0) BadanieKORP.UpdateCurrentPrzedzialWiekowy();
            if (RowViewD == null)
                RowViewD = new List<DataRowView>();
            return utworzona;
        }
        /// <summary>
        /// The row list is always replaced, and it stays empty when the card has no main row; rows
        /// are read into a new table filtered by the card's id.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            RowViewD = new List<DataRowView>();
            if (KartaMainRowView != null)
            {
                
                badanieDataSet.karta_korp_pre_a_gDataTable ds = new badanieDataSet.karta_korp_pre_a_gDataTable();
                new karta_korp_pre_a_gTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }.FillByIdKarty(ds, (int)KartaMainRowView["id"]);
                foreach (DataRowView item in ds.DefaultView)
                {

                    RowViewD.Add(item);
                    string tp = BadanieKORP.SferyForKorpD.ToString();
                }
            }
        }
        /// <summary>
        /// Only rows whose state is not Unchanged are written, each with the current card id set
        /// first, so rows created before the card had its id point to it.
        /// </summary>
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if (dbKartaMainRow != null && RowViewD != null)
            {
                karta_korp_pre_a_gTableAdapter dataAdapter =
                    new karta_korp_pre_a_gTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
                
                foreach (DataRowView item in RowViewD)
                {
                    if (item.Row.RowState != DataRowState.Unchanged)
                    {
                        item["id_karty"] = dbKartaMainRow.id;
                        dataAdapter.Update(item.Row);
                    }
                }
            }
        }
        /// <summary>
        /// Marks each stored row deleted and empties the list before the base card deletes itself;
        /// _documentId is cleared so RefreshDataContent does nothing afterwards.
        /// </summary>
        public override void Delete()
        {
            _documentId = null;
            _listSphere.Clear();
            if (RowViewD != null)
            {
                foreach (DataRowView item in RowViewD)
                {
                    item.Delete();
                }
                RowViewD.Clear();
            }
            base.Delete();
            
        }
        #endregion

        #region Static methods


        
        /// <summary>
        /// Reads the "&lt;sphere&gt;_age" column, e.g. sphere 'M' reads "M_age".
        /// </summary>
        public static string GetBDSphereAge(badanieDataSet.karta_korp_acRow acrow, char sphereName)
        {
            return acrow[sphereName + "_age"].ToString();
        }
        /// <summary>
        /// Counts the six item values of a sphere: "" and " " are blank, "+" counts as a mark and
        /// as filled, any other value counts only as filled. Returns -1 when all six are blank, the
        /// number of "+" when all six are filled, and -2 when only some are filled; e.g.
        /// "+","-","+","-","-","+" returns 3.
        /// </summary>
        public static int GetBDSphereResult(badanieDataSet.karta_korp_acRow acrow, char sphereName)
        {
            int sumaMinus = 0, sumaMultiAtempt = 0;
            for (int i = 1; i <= 6; i++)
            {
                switch (acrow[sphereName + "" + i].ToString())
                {
                    case "":
                    case " ":
                        break;
                    case "+":
                        sumaMinus++;
                        sumaMultiAtempt++;
                        break;
                    default:
                        sumaMultiAtempt++;
                        break;
                }
            }
            if (sumaMultiAtempt == 0) return -1;
            if (sumaMultiAtempt == 6) return sumaMinus;
            return -2;
        }
        #endregion



        /// <summary>
        /// Warning text shown before the KORP-A path is activated.
        /// </summary>
        public static string UakSciezkaA =
"Pamiętaj!\n\nUaktywnienie ścieżki KORP-A spowoduje usunięcie utworzonych podczas realizowania ścieżki KORP-PRE.\n\nDo grupy kart zaliczają się: KORP-PRE, KORP-PRE-P, KORP-P, KORP-C.\n\nJeśli nie chcesz usuwać wyników wybierz z menu inną kartę!";

        /// <summary>
        /// Title of the KORP-A activation question.
        /// </summary>
        public static string UakSciezkaAText = "Uaktywnienie ścieżki KORP-A";
    }

}
