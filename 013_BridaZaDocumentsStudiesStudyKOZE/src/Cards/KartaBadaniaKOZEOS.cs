/*
 * Detailed KOZE-OS assessment card for one area of a KOZE study. PrepareDocument looks up the
 * area's items in the embedded OcenaSzczegolowa.xml by age band and area code. It then builds a
 * printable document whose mark, remark, other and comments controls are bound two-way to a single
 * karta_koze_os row. That row is made by CreateRowViewOS or found by LoadCard_OS_FromBase, and
 * SaveCardToBase writes it out through a table adapter. Any "O" mark in an item column shows a
 * help note, and GetWrongProbeWithComment reads the non-normal items back.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.Basic;
using BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template;
using BridaZa.Documents.Studies.StudyKOZE.Converters;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Xml.Linq;
using static BridaZa.Documents.badanieDataSet;
using KORP_OS_AnswerDictListElement = BridaZa.Documents.Studies.StudyKOZE.v1.Basic.KORP_OS_AnswerDictListElement;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards
{
    internal class KartaBadaniaKOZEOS : KartaBadania, IKartaGeneral, ICard
    {
        /// <summary>
        /// Age band text, blank until PrepareDocument adopts the current band. It is replaced only
        /// while blank, so a later band change leaves it until Remove clears it; it gives the page
        /// title.
        /// </summary>
        public string CurrentPrzedzialWiekowy { get; private set; }

        /// <summary>
        /// The single karta_koze_os row this card edits. It is null until CreateRowViewOS adds one
        /// or LoadCard_OS_FromBase finds one, and Remove sets it back to null after deleting the
        /// row.
        /// </summary>
        private DataRowView _rowViewOS;

        /// <summary>
        /// Area code used for the XML lookup and the title; LoadCard_OS_FromBase replaces it with
        /// the row's stored area.
        /// </summary>
        private string _sfera;

        private CardDocumentId _documentId;

        /// <summary>
        /// Made once and reused, so the note removed from PomocDoKarty is the same instance that
        /// was added.
        /// </summary>
        private KartaElementPomocy _helpForPlusMinus;


        /// <summary>
        /// The title is the area code appended to the KOZE prefix; the age band starts blank so the
        /// first PrepareDocument adopts it.
        /// </summary>
        public KartaBadaniaKOZEOS(BadanieKOZE badanie, string sfera) : base(badanie, "KZ-OS", "KOZE‑" + sfera, 0)
        {
            CurrentPrzedzialWiekowy = "";
            _sfera = sfera;
        }

        protected BadanieKOZE _badanieKOZE => (BadanieKOZE)Badanie;

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (_badanieKOZE._kozeOW == null)
            {
                return new BCC_MessageBox("Nie można wygenerować kart KOZE-OS bez wcześniejszego wygenerowania karty KOZE-OW.");
            }
            // The document is built on the first show only; later shows return the same instance.
            if (Dokument == null)
            {
                PrepareDocument();
            }
            // PrepareDocument does not assign Dokument when the definition has no area for this
            // band and code.
            if (Dokument == null)
            {
                var errorDoc = new BCC_MessageBox("Karta KOZE-OS nie jest dostępna dla danego przedziału wiekowego.");
                BadanieContent = errorDoc;
                return BadanieContent;
            }
            BadanieContent = Dokument;
            return BadanieContent;
        }

        /// <summary>
        /// Reads the definition again with the row's stored age and area, not the current band, and
        /// collects the items marked "+" or "O". For example, item 12 marked "O" with a remark in
        /// 12_comments adds one element with the item's description, whose Desctription becomes
        /// that remark.
        /// </summary>
        public KORP_OS_AnswerDict GetWrongProbeWithComment()
        {
            if(_rowViewOS == null)
            {
                return null;
            }

            var sfera = ReadXML(_rowViewOS["age"].ToString(), _rowViewOS["sfera"].ToString());
            if (sfera == null)
            {
                return null;
            }

            KORP_OS_AnswerDict answerDict = new KORP_OS_AnswerDict("Sfera: " + sfera.Attribute("title").Value);

            // Only Value elements count here, while PrepareDocument makes a field for every
            // descendant of the area.
            foreach (var node in sfera.Descendants())
            {
                if (node.Name == "Value")
                {
                    var id = node.Attribute("id").Value;
                    // A database null arrives as DBNull, not null, so it passes this test; its
                    // ToString is empty and matches neither mark.
                    if (_rowViewOS[id] != null)
                    {
                        if (_rowViewOS[id].ToString() == "+" || _rowViewOS[id].ToString() == "O")
                        {
                            KORP_OS_AnswerDictListElement list = new KORP_OS_AnswerDictListElement(node.Attribute("description").Value, "");
                            if (_rowViewOS[id + "_comments"] != null)
                            {
                                list.Desctription = _rowViewOS[id + "_comments"].ToString();
                            }
                            answerDict.Value.Add(list);
                        }
                    }
                }
            }
            return answerDict;
        }

        /// <summary>
        /// The area of this card with the items found not normal and their remarks; null when no
        /// row is bound or the area is not in the definition.
        /// </summary>
        public Tuple<string, KORP_OS_AnswerDict> GetProbeWithComment()
        {
            var answer = GetWrongProbeWithComment();
            return answer == null ? null : Tuple.Create(_sfera, answer);
        }

        /// <summary>
        /// The area this card assesses.
        /// </summary>
        public string GetAreaStudy() => _sfera;

        /// <summary>
        /// Adds the row only once, and a later call keeps the first age, which PrepareDocument
        /// corrects. The main card row must exist for id_kartyMain, and EndEdit commits the row so
        /// the next save inserts it.
        /// </summary>
        private void CreateRowViewOS(string poziomWiekowy)
        {
            if (_rowViewOS == null)
            {
                _rowViewOS = Badanie.datasetBadanie.karta_koze_os.DefaultView.AddNew();
                _rowViewOS["id_kartyMain"] = DbKartaMainRow["id"];
                _rowViewOS["age"] = poziomWiekowy;
                _rowViewOS["sfera"] = _sfera;
                _rowViewOS.EndEdit();
            }
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            int iPoziomWiekowy = PoziomWiekowyKOZE.PrzedzialWiekowy(((BadanieKOZE)Badanie).KozeWiekMetryka);
            String poziomWiekowy = PoziomWiekowyKOZE.ConvertIntToString(iPoziomWiekowy);

            if (CurrentPrzedzialWiekowy != poziomWiekowy)
            {
                // Only a blank band is replaced, so the card keeps the band text of its first
                // build.
                if (CurrentPrzedzialWiekowy.Trim().Length == 0)
                {
                    CurrentPrzedzialWiekowy = poziomWiekowy;
                }
            }

            // read xml
            XElement sfera = ReadXML(iPoziomWiekowy.ToString(), _sfera);
            if (sfera == null)
            {
                return;
            }

            // The page code joins the title and the band number, e.g. a title ending in S with
            // band 2 gives a code ending in S2; the footer repeats it.
            PageHeader pageHeader = new PageHeader(this)
            {
                PageCode = Title + iPoziomWiekowy.ToString(),
                PageTitle = PoziomWiekowyKOZE.ConvertToTextKOZEOS(CurrentPrzedzialWiekowy),
            };
            pageHeader.PageId = _badanieKOZE.CurrentBadanieRow["ordinal_study_number"].ToString();

            _documentId = new CardDocumentId
            {
                DataContext = this,
            };

            Dokument = new KDokument(Orientation.Vertical)
            {
                CanPrint = true,
            };

            Dokument.AddSekcje(pageHeader.GetKSekcja());
            Dokument.AddSekcje(_documentId.GetListOfSekcje());

            RefreshDataContent();

            KSekcja_KOZEOS_title kSekcja = new KSekcja_KOZEOS_title()
            {
                Title = sfera.Attribute("title").Value,
            };
            Dokument.AddSekcje(kSekcja.KSekcja);

            // The row must exist before the fields bind to it; a loaded card reuses its existing
            // row.
            CreateRowViewOS(iPoziomWiekowy.ToString());
            // Detaching first keeps the handler attached only once when the document is rebuilt.
            _rowViewOS.PropertyChanged -= _rowViewOS_PropertyChanged;
            _rowViewOS.PropertyChanged += _rowViewOS_PropertyChanged;

            // The cast assumes the age column holds an int. A row made with band 1 for a child now
            // in band 2 gets age 2, so GetWrongProbeWithComment reads the list shown on the page.
            if ((int)_rowViewOS["age"] != iPoziomWiekowy)
            {
                _rowViewOS["age"] = iPoziomWiekowy;
            }

            // Each descendant needs description and id attributes; its mark binds to the column
            // named by the id and its remark to that id plus _comments.
            foreach (var node in sfera.Descendants())
            {
                KSekcja_KOZEOS_field kSekcja_ = new KSekcja_KOZEOS_field()
                {
                    Title = node.Attribute("description").Value,
                    Id = node.Attribute("id").Value,
                };
                kSekcja_.ContentData(_rowViewOS, node.Attribute("id").Value);
                Dokument.AddSekcje(kSekcja_.KSekcja);
            }

            KSekcja_KOZEOS_other sekcja_other = new KSekcja_KOZEOS_other()
            {
                Title = "Inne zaobserwowane nieprawidłowości – opis:",
            };
            var bind = new Binding
            {
                Source = _rowViewOS,
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath("other"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            sekcja_other.SferaUwagi.SetBinding(TextBox.TextProperty, bind);
            KSekcja other_ = sekcja_other.GetSekcja();
            Dokument.AddSekcje(other_);

            // comments
            CardComments comments = new CardComments();
            var Bind_ = new Binding
            {
                Source = _rowViewOS,
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath("comments"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            comments.SetBinding(CardComments.ValueProperty, Bind_);
            KSekcja sectionComments = comments.GetSekcja();
            sectionComments.OptionsStarHeight = 1;
            sectionComments.ControlElement.Margin = new Thickness(0, 0, 0, 5);
            Dokument.AddSekcje(sectionComments);

            // create page_footer
            PageFooter page_footer = new PageFooter()
            {
                PageCode = pageHeader.PageCode,
            };
            // CreatePages lays out all sections, so it comes after the last one is added.
            Dokument.AddSekcje(page_footer.GetKSekcja(false, true));
            Dokument.CreatePages(false);
        }

        /// <summary>
        /// Only item mark columns have numeric names, so a change in 12_comments, other, comments
        /// or age leaves the note alone, while a change in column 12 recomputes it.
        /// </summary>
        private void _rowViewOS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int i;
            if (!int.TryParse(e.PropertyName, out i))
            {
                return;
            }
            CreateHelpPlusMinus();
        }

        /// <summary>
        /// Scans the numeric columns and stops at the first "O". Any "O" adds the note; no "O", or
        /// no row, removes it.
        /// </summary>
        private void CreateHelpPlusMinus()
        {
            bool nedded = false;
            if (_rowViewOS != null)
            {
                foreach (DataColumn column in _rowViewOS.DataView.Table.Columns)
                {
                    int x;
                    if (!int.TryParse(column.ColumnName, out x))
                    {
                        continue;
                    }
                    if (_rowViewOS[column.ColumnName].ToString() == "O")
                    {
                        nedded = true;
                        break;
                    }
                }
            }
            if (nedded)
            {
                if(_helpForPlusMinus == null)
                {
                    _helpForPlusMinus = new KartaElementPomocy(KartaElementPomocyTyp.UWAGA_COMMON, "txtKOZEOSPlusMinusFill", null, KartaElementPomocyMode.ONLY_BADANIE, KartaPomocyEnumsPriority.BADANIE);
                }
                PomocDoKarty.Add(_helpForPlusMinus);
            }
            else
            {
                PomocDoKarty.Remove(_helpForPlusMinus);
            }
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
            CreateHelpPlusMinus();
        }

        public void RefreshDataContent()
        {
        }

        public override void LoadCardFromBase()
        {
            // This card needs its main card row id, so it loads only through LoadCard_OS_FromBase.
            throw new Exception("Tym nie ładujemy, tylko LoadCard_OS_FromBase!");
        }

        /// <summary>
        /// Binds the main card row and its dates, then finds the OS row by id_kartyMain. When
        /// found, the stored area replaces the constructor's; when not, the row stays null until
        /// CreateRowViewOS.
        /// </summary>
        public void LoadCard_OS_FromBase(int kartaMainId)
        {
            KartaMainRowView = WPFCommonFunctions.FindRowViewF(Badanie.TableFragmentKartaMain.DefaultView, "id", kartaMainId);
            daty_badanDataTable d_badan;
            LoadDatyBadan(Badanie.MainWindowRef.ConnectionProvider, this, kartaMainId, out d_badan);
            DatyBadan = d_badan;

            _rowViewOS = WPFCommonFunctions.FindRowViewF(_badanieKOZE.KOZE_OSDataTable.DefaultView, "id_kartyMain", (int)DbKartaMainRow["id"]);
            if(_rowViewOS != null)
            {
                _sfera = _rowViewOS["sfera"].ToString();
            }
        }

        public override bool CreateDBData()
        {
            bool created = base.CreateDBData();
            // The new row takes the OW card's band as a number; without an OW card,
            // PrepareDocument makes the row later.
            KartaBadaniaKOZEOW badanieOW = (KartaBadaniaKOZEOW)Badanie.FindKarta("KZ-OW");
            if (badanieOW != null)
            {
                CreateRowViewOS(PoziomWiekowyKOZE.ConvertStringToInt(badanieOW.CurrentPrzedzialWiekowy).ToString());
            }
            return created;
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if(DbKartaMainRow != null)
            {
                if (_rowViewOS != null)
                {
                    karta_koze_osTableAdapter taKOZE_OS = new karta_koze_osTableAdapter()
                    {
                        Connection = Badanie.MainWindowRef.ConnectionProvider.Connection
                    };
                    // Update writes the pending changes of every row in the study's
                    // KOZE_OSDataTable, including deletions, not just this card's row.
                    taKOZE_OS.Update(_badanieKOZE.KOZE_OSDataTable);
                }
            }
        }

        public override void Remove()
        {
            if (_rowViewOS != null)
            {
                // Delete marks a stored row for removal on the next update; clearing the band lets
                // a rebuilt card adopt the current one.
                _rowViewOS.Delete();
                _rowViewOS = null;
            }
            CurrentPrzedzialWiekowy = "";
            base.Remove();
        }

        /// <summary>
        /// Loads the resource on every call and requires the root OS. It returns the first Stage
        /// under the Age whose value equals age and whose type equals the area code, with H/I
        /// looked up as IH; otherwise null.
        /// </summary>
        private XElement ReadXML(string age, string type)
        {
            XDocument xDoc_ = XDocument.Load(Application.GetResourceStream(Resources.Resource.CreateLink("OcenaSzczegolowa.xml")).Stream);
            if (xDoc_.Root.Name == "OS")
            {
                foreach(var node in xDoc_.Descendants("Age"))
                {
                    if(node.Attribute("value").Value == age)
                    {
                        foreach (var node1 in node.Descendants("Stage"))
                        {
                            if (node1.Attribute("type").Value == (type == "H/I" ? "IH" : type))
                            {
                                return node1;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
