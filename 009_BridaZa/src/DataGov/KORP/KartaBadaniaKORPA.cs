/*
 * Drives the KORP-A card of a KORP study. When the card is opened it shows one of three things: an
 * activation prompt while the study is on the KORP-PRE path, a message, or the card's document.
 * The document is built from one section per ability sphere, A to G. CreateDBData (new card) or
 * LoadCardFromBase (stored card) must run first: each ties one row view in the study's AC fragment
 * table to the card's main row and fills Abilities. PrepareDocument then binds its sections and
 * comment boxes to that row. Delete unbinds the abilities and removes the row before the base
 * deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using BridaZa.DataGov.BadanieContent;
using BridaZa.MainContentGov.Badania;
using System.Windows.Data;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.KORP.Interface;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.KORP
{
    using BadanieKORP = BridaZa.DataGov.KORP.Version.BadanieKORP;
    class KartaBadaniaKORPA : KartaBadania, IKartaGeneral, IKorpAC
    {
        /// <summary>
        /// Warning shown as AttentionText on both the activation screen and the yes/no confirmation
        /// screen.
        /// </summary>
        public static String UakSciezkaA = "Pamiętaj!\n\nUaktywnienie ścieżki KORP-A spowoduje usunięcie utworzonych podczas realizowania ścieżki KORP-PRE.\n\nDo grupy kart zaliczają się: KORP-PRE, KORP-PRE-P, KORP-P, KORP-C.\n\nJeśli nie chcesz usuwać wyników wybierz z menu inną kartę!";
        public static String UakSciezkaAText = "Uaktywnienie ścieżki KORP-A";
        
        /// <summary>
        /// Row in BadanieKORP.tableFragmentKartaKorpAC whose id_karty equals this card's main row
        /// id; holds the per-sphere age columns and the comments1/comments2 texts bound in
        /// PrepareDocument. Null until CreateDBData or LoadCardFromBase sets it, and null again
        /// after Delete.
        /// </summary>
        private DataRowView _rowViewAC = null;

        /// <summary>
        /// Created in PrepareDocument; RefreshDataContent does nothing while this is null.
        /// </summary>
        private CardDocumentId _documentId = null;
        /// <summary>
        /// Rebuilt on each PrepareDocument and holds only spheres whose section was set; exposed
        /// through Spheres.
        /// </summary>
        private List<KSekcja_Sfera> _listSphere = new List<KSekcja_Sfera>();

        public KartaBadaniaKORPA(BadanieKORP badanie) :
            base(badanie, "KP-A", "KORP-A", 0)
        {
        }
        
        protected BadanieKORP BadanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }

        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // While the study's selected path is KORP-PRE the card content is replaced by an
            // activation screen or, for a read-only card, by a message.
            if (BadanieKORP.GetWybranaSciezka() == BadanieKORPSciezka.SciezkaKORPPre)
            {
                // Bit test: any PreviewOrNotWToku flag blocks activation, and the IsNotWToku bit
                // chooses which resource text explains why.
                if ((IsReadOnly & DocumentOpenStatus.PreviewOrNotWToku) != 0)
                {
                    if ((IsReadOnly & DocumentOpenStatus.IsNotWToku) != 0)
                        return new BCC_MessageBox(Application.Current.FindResource("txtKartaNieBralaUdzialu").ToString());
                    else
                        return new BCC_MessageBox(Application.Current.FindResource("txtBadanieDoOdczytu").ToString());
                }
                var tmp = new BCC_Uaktywnienie();
                tmp.MainTextTitle = UakSciezkaAText;
                tmp.AttentionText = UakSciezkaA;
                // The first button only opens the confirmation screen; nothing is activated yet.
                tmp.btUaktywnijSciezke.Click += new RoutedEventHandler(btUaktywnijSciezkeKORPA_Click);
                BadanieContent = tmp;
                // Clearing the document means a later show on another path rebuilds it, because
                // the else branch below only prepares when Dokument is null.
                Dokument = null;
            }
            else
            {
                // A negative age range means no age group is known, so the message is returned
                // without touching Dokument.
                if (BadanieKORP.CurrentPrzedzialWiekowyInt < 0)
                {
                    var tmp = new BCC_MessageBox()
                    {
                        TextMessage = "Karta KORP-A nie jest dostępna dla wybranego przedziału wiekowego."
                    };
                    BadanieContent = tmp;
                    return BadanieContent;
                }
                try
                {
                    // The document is built once and cached; if building throws, Dokument is reset
                    // so the next show retries, and the exception text is shown instead.
                    if (Dokument == null)
                        PrepareDocument();
                }
                catch (Exception ex)
                {
                    Dokument = null;
                    return BadanieContent = new BCC_MessageBox(ex.Message);
                }
                BadanieContent = Dokument;
            }
            
            return BadanieContent;
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
            // Help entries are only added once a document exists.
            if (Dokument == null)
                return;

            // The two entries are added only when the card state carries none of the preview or
            // not-in-progress bits, i.e. the card can be edited.
            if ((BadanieKORP.GetKartaBadaniaState(this) & DocumentOpenStatus.PreviewOrNotWToku) == 0)
            {
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Normal, "txtKORP-AZmianaPoziomuWieku", null, KartaElementPomocyMode.ModeOnlyEdit, KartaPomocyEnumsPriority.normal));
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Normal, "txtKORPUzyskaneWyniki",
                    new String[] { "KORP-A" }, KartaElementPomocyMode.ModeOnlyEdit, KartaPomocyEnumsPriority.normal));
            }
        }
        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        private void btUaktywnijSciezkeKORPA_Click(Object sender, RoutedEventArgs e)
        {
            // The click arrives after BeforeShowEvent has returned, so the new screen is pushed to
            // the study at once with ChangeBadanieContent.
            var _badanieContent = new BCC_UaktywnieniePytanie();
            _badanieContent.AttentionText = UakSciezkaA;
            _badanieContent.MainTextTitle = UakSciezkaAText;

            _badanieContent.btTAK.Click += new RoutedEventHandler(btTAK_Click);
            _badanieContent.btNIE.Click += new RoutedEventHandler(btNIE_Click);

            BadanieContent = _badanieContent;
            Badanie.ChangeBadanieContent(BadanieContent);
        }

        private void btTAK_Click(Object sender, RoutedEventArgs e)
        {
            // Confirmation hands the path switch to the study.
            BadanieKORP.TaskUaktywnijSciezkeKORP();
        }

        private void btNIE_Click(Object sender, RoutedEventArgs e)
        {
            // Cancel: the study redisplays the current card instead of switching.
            Badanie.RefreshCurrentKartaBadania();
        }

        /// <summary>
        /// Builds the document in order: header, document id, spheres A to G with a footnote and
        /// comments box closing each group, then the footer, and finally the pages.
        /// </summary>
        public override void PrepareDocument()
        {
            // Only -1 stops here, and Dokument is left as it was; BeforeShowEvent filters every
            // negative value before calling.
            if (BadanieKORP.CurrentPrzedzialWiekowyInt == -1)
                return;
            base.PrepareDocument();

            var cc = new PoziomWiekowyKORP();
            // The integer age range becomes a string; the header code is Title, "/", and that
            // string converted by PoziomWiekowyKORP.
            var age = PoziomWiekowyKORP.ConvertIntToString(BadanieKORP.CurrentPrzedzialWiekowyInt);
            var pageHeader = new PageHeader()
            {
                PageCode = Title + "/" + cc.Convert(age, null, null, null),
                PageTitle = PoziomWiekowyKORP.ConvertToText(age)
            };
            pageHeader.docId.Text = BadanieKORP.CurrentBadanieRow.ordinal_study_number;
            _documentId = new CardDocumentId()
            {
                KartaBadaniaRef = this,
            };

            Dokument = new KDokument();
            Dokument.AddSekcje(pageHeader.GetKSekcja());
            Dokument.AddSekcje(_documentId.GetListOfSekcje());

            // Called after _documentId exists so the min and max study dates are set on it.
            RefreshDataContent();

            // Set after a comments box so that the next set sphere (D to G) starts a new page;
            // cleared once used.
            bool IsKORPC = false;
            bool IsFootNoteToAdd = false;
            _listSphere.Clear();
            for (int i = 0; i < 7; i++)
            {
                // i from 0 to 6 gives the sphere letters 'A' to 'G'.
                KorpAbility ability = BadanieKORP.GetAbility((Char)('A' + i), age, dbKartaMainRow.CardVersion);
                
                if (ability != null)
                {
                    // An ability with no row yet is bound to this card's AC row and added once to
                    // Abilities; the lookup uses == on the instance.
                    if (ability.DataRow == null)
                    {
                        ability.SetData(_rowViewAC, (Char)('A' + i));
                        if (Abilities.FirstOrDefault(x => x == ability) == null)
                            Abilities.Add(ability);
                    }
                    var sekcjaSphere = new KSekcja_Sfera(ability) { ShowAge = Visibility.Collapsed };
                      
                    // The footnote flag collects HasStars from every sphere of the group,
                    // including spheres whose section is not set.
                    IsFootNoteToAdd |= sekcjaSphere.HasStars;
                    if (sekcjaSphere.isSet)
                    {
                        _listSphere.Add(sekcjaSphere);
                        var sekcje = sekcjaSphere.GetListOfSekcje();
                        if (IsKORPC && sekcje.Count > 0)
                        {
                            sekcje[0].OptionsStartNewPage = true;
                            IsKORPC = false;
                        }
                        Dokument.AddSekcje(sekcje);
                    }
                    // i == 2 closes group A–C and i == 6 closes group D–G. Each group gets a
                    // pending footnote and its own comments box. Because this block sits inside
                    // the null check, both are added only when the ability for C or G exists.
                    if ((i == 2) || (i == 6))
                    {
                        if (IsFootNoteToAdd)
                        {
                            var sekcjaStarNote = (new FootNote(new FootNoteParagraph(FootNoteParagraph.FOOTNOTE_INFOZWYWIADU))).GetKSekcja();
                            Dokument.AddSekcje(sekcjaStarNote);
                            IsFootNoteToAdd = false;
                        }
                        var tmp = new CardComments()
                        {
                            Orientation = Orientation.Horizontal,
                            DataContext = _rowViewAC
                        };
                        // The comments text box binds to the AC row view: group A–C uses comments1
                        // and group D–G uses comments2.
                        var binding = new Binding() { Source = _rowViewAC };
                        if (i == 2)
                            binding.Path = new PropertyPath("comments1");
                        else
                            binding.Path = new PropertyPath("comments2");
                        tmp.SferaUwagi.SetBinding(TextBox.TextProperty, binding);
                        var sekcja1 = tmp.GetSekcja(false);//komentarz KORP-A
                        IsKORPC = true;
                        Dokument.AddSekcje(sekcja1);
                    }
                }
            }

            // The footer repeats the header's page code.
            var tmp2 = new PageFooter();
            tmp2.PageCode = pageHeader.PageCode;
            var sekcja2 = tmp2.GetKSekcja(false, false);
            Dokument.AddSekcje(sekcja2);
            Dokument.CreatePages(false);
        }
        
        public void RefreshDataContent()
        {
            if (_documentId == null) return;
            // The document id receives the date limits that the study computes for the current age
            // group.
            _documentId.MinDateStudy = ((BadanieKORP)Badanie).MinimalnaDataDlaGrupyWiekowej();
            _documentId.MaxDateStudy = ((BadanieKORP)Badanie).MaksymalnaDataDlaGrupyWiekowej();
        }

        /// <summary>
        /// After the base creates the main row, this makes sure an age range is chosen. It then
        /// creates the AC row, stores the same age string for every sphere A to G, and binds each
        /// found ability.
        /// </summary>
        public override bool CreateDBData()
        {
            bool utworzona = base.CreateDBData();
            if (BadanieKORP.CurrentPrzedzialWiekowyInt < 0)
            {
                // Updating first means the age string written to each sphere below uses the
                // refreshed range.
                BadanieKORP.UpdateCurrentPrzedzialWiekowy();
            }
            if (_rowViewAC == null)
            {
                // Columns are set while the new row is still being edited; EndEdit below commits
                // it to the table.
                _rowViewAC = BadanieKORP.tableFragmentKartaKorpAC.DefaultView.AddNew();
                _rowViewAC["id_karty"] = dbKartaMainRow.id;
                for (Char c = 'A'; c < 'H'; c++)
                {
                    String age = PoziomWiekowyKORP.ConvertIntToString(BadanieKORP.CurrentPrzedzialWiekowyInt);
                    _rowViewAC[c.ToString() + "_age"] = age;
                    KorpAbility ability = BadanieKORP.GetAbility(c, age, dbKartaMainRow.CardVersion);
                    // A missing ability is only logged to the console; its sphere's age is already
                    // stored in the row.
                    if (ability == null)
                        Console.WriteLine("ERROR: KORP-A: Brak dostępu do Ability dla danych: " + c + " " + age + " w wersji " + dbKartaMainRow.CardVersion);
                    else
                    {
                        ability.SetData(_rowViewAC, c);
                        // Added without a duplicate check, and Abilities is not cleared here.
                        Abilities.Add(ability);
                    }
                }
                _rowViewAC.EndEdit();
            }
            return utworzona;
        }

        /// <summary>
        /// The base loads the main row first. Abilities is rebuilt from the AC row found by the
        /// card id, using each sphere's stored age to look up its ability.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            Abilities.Clear();

            if (KartaMainRowView != null)
            {
                _rowViewAC = FindRowView(BadanieKORP.tableFragmentKartaKorpAC.DefaultView, "id_karty", dbKartaMainRow.id);
                if (_rowViewAC != null)
                {
                    for (Char c = 'A'; c < 'H'; c++)
                    {
                        // A DBNull cell passes this test and its ToString() yields an empty
                        // string, which the whitespace check below catches.
                        if (_rowViewAC[c.ToString() + "_age"] != null)
                        {
                            String age = _rowViewAC[c.ToString() + "_age"].ToString();

                            // With no stored age, the sphere takes the study's current age range
                            // and that value is written back into the row.
                            if (String.IsNullOrWhiteSpace(age)) //w przypadku nie podania poziomu wiekowego wskakuje ostatni możliwy
                            {
                                age = PoziomWiekowyKORP.ConvertIntToString(BadanieKORP.CurrentPrzedzialWiekowyInt);
                                // If the current range has no text either, the sphere is skipped
                                // and gets no ability.
                                if (age.Length == 0) continue; //nie wiemy jaki wiek to trzeba olać..
                                _rowViewAC[c.ToString() + "_age"] = age;
                            }

                            KorpAbility ability = BadanieKORP.GetAbility(c, age, dbKartaMainRow.CardVersion);
                            if (ability != null)
                            {
                                ability.SetData(_rowViewAC, c);
                                Abilities.Add(ability);
                            }
                        }
                    }
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
        }

        /// <summary>
        /// Clears the document id and sphere list, unbinds every ability, then deletes the AC row
        /// before the base deletes the card.
        /// </summary>
        public override void Delete()
        {
            _documentId = null;
            _listSphere.Clear();

            foreach (var ability in Abilities)
            {
                // Each ability passes its own Sfera, so only its sphere is unbound.
                ability.SetData(null, ability.Sfera);
            }
            Abilities.Clear();

            if (_rowViewAC != null)
            {
                _rowViewAC.Delete();
                _rowViewAC = null;
            }

            base.Delete();
        }

        /// <summary>
        /// Reads the sphere's age column; for example, 'B' reads column "B_age".
        /// </summary>
        public static String GetBDSphereAge(badanieDataSet.karta_korp_acRow acrow, Char sphereName)
        {
            return acrow[sphereName + "_age"].ToString();
        }

        /// <summary>
        /// Scores a sphere from columns &lt;sphere&gt;1 to &lt;sphere&gt;6, for example "A1" to
        /// "A6". Empty, single-space or DBNull cells count as unanswered; "+" is answered and
        /// achieved, and any other value is answered but not achieved. It returns -1 if nothing is
        /// answered, the count of "+" if all six are answered (e.g. + + - + - + gives 4), and -2 if
        /// only some are answered.
        /// </summary>
        public static int GetBDSphereResult(badanieDataSet.karta_korp_acRow acrow, Char sphereName)
        {
            int sumValue = 0;
            int counter = 0;
            for (int i = 1; i <= 6; i++)
            {
                switch (acrow[sphereName + i.ToString()].ToString())
                {
                    case "":
                    case " ":
                        break;
                    case "+":
                        sumValue++;
                        counter++;
                        break;
                    default:
                        counter++;
                        break;
                }
            }
            if (counter == 0)
                return -1;
            if (counter == 6)
                return sumValue;

            return -2;
        }

        /// <summary>
        /// Sections kept by the last PrepareDocument.
        /// </summary>
        public List<KSekcja_Sfera> Spheres
        {
            get { return _listSphere; }
        }
        #region KorpAC Data

        private CardComments _comment1 = null;
        public CardComments Comment1
        {
            get
            {
                return _comment1;
            }
            private set
            {
                // Change notification is raised only when the value actually differs.
                if (Object.Equals(_comment1, value)) return;
                _comment1 = value;
                OnPropertyChanged(@"Comment1");
            }
        }

        private CardComments _comment2 = null;
        public CardComments Comment2
        {
            get
            {
                return _comment2;
            }
            private set
            {
                if (Object.Equals(_comment2, value)) return;
                _comment2 = value;
                OnPropertyChanged(@"Comment2");
            }
        }

        public badanieDataSet.karta_korp_acRow ACRow
        {
            // Requires _rowViewAC to be set by CreateDBData or LoadCardFromBase; while it is null,
            // this throws.
            get { return (badanieDataSet.karta_korp_acRow)_rowViewAC.Row; }
        }

        private List<KorpAbility> _abilities = new List<KorpAbility>();
        /// <summary>
        /// Filled by CreateDBData, LoadCardFromBase and PrepareDocument; emptied by
        /// LoadCardFromBase and Delete.
        /// </summary>
        public List<KorpAbility> Abilities
        {
            get
            {
                return _abilities;
            }
            private set
            {
                if (Object.Equals(_abilities, value)) return;
                _abilities = value;
                OnPropertyChanged(@"Abilities");
            }
        }

        #endregion
    }
}
