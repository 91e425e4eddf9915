/*
 * Builds and saves one study card whose questions come from an embedded XML resource, chosen by
 * the study's age level. The card keeps one row in the karta_koze_ow table, linked to the main
 * card row by id_kartyMain. LoadCardFromBase fills that row from the database, PrepareDocument
 * creates it if it is missing and lays out the printable pages, and SaveCardToBase writes the
 * table's changes back. Answers sit in row columns named after the XML elements. GetCorrectProbe
 * and AnalizujWyniki read the columns A to J and IH, which hold "+" or "-", to feed the summary
 * card and its help checks.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template;
using BridaZa.Documents.Studies.StudyKOZE.v1.Converters;
using BridaZa.Documents.Studies.StudyKOZE.v1.Resources;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards
{
    class KartaBadaniaKOZEOW : KartaBadania
    {
        /// <summary>
        /// Loops run i from 0 to this value inclusive. With 10 they cover the letters A to J and
        /// then the extra IH column at i == 10.
        /// </summary>
        private static int iloscProb = 10;
        /// <summary>
        /// Typed table taken from the study's dataset in the constructor, so rows added here belong
        /// to that dataset.
        /// </summary>
        private badanieDataSet.karta_koze_owDataTable _dataTableOW;
        /// <summary>
        /// Age interval text used to pick the XML stage. It is set only while it is empty, so once
        /// chosen it stays until Remove clears it.
        /// </summary>
        public string CurrentPrzedzialWiekowy { get; private set; }
        protected BadanieKOZE _badanieKOZE => (BadanieKOZE)Badanie;
        /// <summary>
        /// The card's single data row. It is null until it is loaded from the database or created
        /// by PrepareDocument, and Remove resets it to null.
        /// </summary>
        private DataRowView _rowViewOW;

        /// <summary>
        /// Names of the columns answered "-". Each AnalizujWyniki call clears and refills this
        /// list.
        /// </summary>
        public List<string> GenerateKOZEOS { get; private set; }

        private CardDocumentId _documentId;

        /// <summary>
        /// The code "KZ-OW" passed to the base is the one the summary card looks up with FindKarta.
        /// </summary>
        public KartaBadaniaKOZEOW(BadanieKOZE badanie)
            : base(badanie, "KZ-OW", "KOZE-OW")
        {
            GenerateKOZEOS = new List<string>();
            CurrentPrzedzialWiekowy = "";
            _dataTableOW = (badanieDataSet.karta_koze_owDataTable)badanie.datasetBadanie.Tables["karta_koze_ow"];
        }

        /// <summary>
        /// Returns an error message when the study has no age level. Otherwise it returns the
        /// document, building it on demand. A second message is returned when no document could be
        /// built and no age interval is known.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (((BadanieKOZE)Badanie).KozeWiekMetryka == null)
            {
                return new BCC_MessageBox("Błąd przy generowaniu KOZE-OW. Brak zdefiniowanego poziomu wiekowego.");
            }

            if (Dokument == null)
            {
                PrepareDocument();
            }

            if (Dokument == null)
            {
                PrepareDocument();
            }

            // Wiek nie ma odpowiadającej karty
            if (Dokument == null && CurrentPrzedzialWiekowy.Trim().Length == 0)
            {
                var Content = new BCC_MessageBox("Karta KOZE-OW nie jest dostępna dla danego przedziału wiekowego.");
                BadanieContent = Content;
                return BadanieContent;
            }

            BadanieContent = Dokument;
            return BadanieContent;
        }

        /// <summary>
        /// Builds display text for the summary card from the items answered "+". Each entry is "●
        /// " plus the title of the XML element that has the same name as the column, and entries
        /// are joined by "[/br]". For example, A and C marked "+" give "●  &lt;title A&gt;[/br]●
        /// &lt;title C&gt;". The stage is chosen by the age stored in the row, not by
        /// CurrentPrzedzialWiekowy. Returns "" when there is no row or no matching stage.
        /// </summary>
        public string GetCorrectProbe()
        {
            if (_rowViewOW == null)
            {
                return "";
            }

            string val = "";
            IEnumerable<XElement> ListItems = ReadXML(_rowViewOW["age"].ToString());
            if (ListItems == null)
                return "";

            for (int i = 0; i <= iloscProb; i++)
            {
                // Char code 65 + i maps i to a letter: 0 gives A and 9 gives J. The value at i ==
                // 10 is replaced by IH below.
                string sProb = ((char)(65 + i)).ToString();
                if (i == iloscProb)
                {
                    sProb = "IH";
                }
                if (_rowViewOW != null && _rowViewOW[sProb] != null && _rowViewOW[sProb].ToString() == "+")
                {
                    // Only the first XML element with a matching name is used. A "+" column that
                    // has no matching element adds nothing.
                    foreach (XElement itm in ListItems)
                    {
                        if (itm.Name == sProb)
                        {
                            if (val.Length > 0)
                            {
                                val += "[/br]";
                            }
                            val += "●  " + itm.Attribute("title").Value;
                            break;
                        }
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Rebuilds Dokument from scratch. It makes sure the data row exists, resolves the age
        /// interval and loads that stage's questions from XML. It then adds the header, the
        /// document id line, one section per question, the comments box and the footer, and
        /// paginates. When the XML has no stage for the age it returns before Dokument is assigned.
        /// </summary>
        public override void PrepareDocument()
        {
            base.PrepareDocument();
            if (_rowViewOW == null)
            {
                // The new row is linked to the main card row through its id. EndEdit commits it to
                // the table so the next Update includes it.
                _rowViewOW = _dataTableOW.DefaultView.AddNew();
                _rowViewOW["id_kartyMain"] = DbKartaMainRow["id"];
                _rowViewOW.EndEdit();
            }

            // jeżeli musi obliczyć od nowa to:
            string tmp = PoziomWiekowyKOZE.ConvertIntToString(PoziomWiekowyKOZE.PrzedzialWiekowy(((BadanieKOZE)Badanie).KozeWiekMetryka));
            // This only fills an empty interval. A recomputed value that differs does not replace
            // one that is already set.
            if (CurrentPrzedzialWiekowy != tmp && CurrentPrzedzialWiekowy.Trim().Length == 0)
            {
                CurrentPrzedzialWiekowy = tmp;
            }

            int age = PoziomWiekowyKOZE.ConvertStringToInt(CurrentPrzedzialWiekowy);
            // Age level 4 reuses the questions of level 3. The mapped value is also used in the
            // page code and written to the row's age column.
            if (age == 4)
            {
                age = 3;
            }
            IEnumerable<XElement> ListItems = ReadXML(age.ToString());
            if (ListItems == null)
                return;

            // Utworzenie liczne o stronach kartach KOZE
            var header = new PageHeader(this)
            {
                PageCode = Title + age.ToString(),
                PageTitle = PoziomWiekowyKOZE.ConvertToTextKOZEOW(CurrentPrzedzialWiekowy),
            };
            // The page id comes from the study's ordinal_study_number column.
            header.PageId = _badanieKOZE.CurrentBadanieRow["ordinal_study_number"].ToString();

            _documentId = new CardDocumentId() { DataContext = this };

            Dokument = new KDokument(System.Windows.Controls.Orientation.Vertical) { CanPrint = true, };

            Dokument.AddSekcje(header.GetKSekcja());

            // Dorobienie dolnej linijki ze strona i innymi oznaczeniami
            Dokument.AddSekcje(_documentId.GetListOfSekcje());

            // Ściągnięcie danych z bazy danych
            RefreshDataContent();

            // Stores the age actually used, after the 4 → 3 mapping, so that GetCorrectProbe later
            // reads the same XML stage.
            if ((int)_rowViewOW["age"] != age)
            {
                _rowViewOW["age"] = age;
            }

            foreach (XElement itm in ListItems)
            {
                var mysekcja = new KSekcja_KOZEOW_sfera { Title = itm.Attribute("title").Value };
                mysekcja.SetQuestion(itm.Attribute("description").Value);
                // Binds the section to the row column named after the XML element, so element A is
                // bound to column A.
                mysekcja.ContentData(_rowViewOW, itm.Name.ToString());

                Dokument.AddSekcje(mysekcja.KSekcja);
            }

            // Generowanie pola koment
            var tmpWuwagi = new CardComments();
            // The free-text comments are bound to the row's comments column.
            tmpWuwagi.BindUwagiText(this._rowViewOW, "comments");

            var sekcja = tmpWuwagi.GetSekcja(false);
            sekcja.ControlElement.Margin = new Thickness(0, 5, 0, 5);
            sekcja.OptionsStarHeight = 1;

            Dokument.AddSekcje(sekcja);

            // Na końcu zostawiam stopke a gdyby były dwie strony, na każdej z nich zostanie utworzona ta stopka
            var footer = new PageFooter
            {
                PageCode = header.PageCode,
            };
            Dokument.AddSekcje(footer.GetKSekcja(false));

            Dokument.CreatePages(false);
        }

        public void RefreshDataContent()
        {
        }

        /// <summary>
        /// Loads this card's row by the main card id. When a row is found, its stored age is pushed
        /// back into the study through SetKozeWiekMetryka before the interval is derived, so a
        /// reopened card shows the stage it was saved with. Without a stored row, the interval
        /// comes from the study's current age level.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

            if (KartaMainRowView != null)
            {
                var _tableAdapterManager = new karta_koze_owTableAdapter { Connection = this.Badanie.MainWindowRef.ConnectionProvider.GetConnection() };
                _tableAdapterManager.FillByIdKarty(_dataTableOW, (int)DbKartaMainRow["id"]);

                if (_dataTableOW.Count > 0)
                {
                    _rowViewOW = _dataTableOW.DefaultView[0];
                    ((BadanieKOZE)Badanie).SetKozeWiekMetryka((int)_rowViewOW["age"]);
                }

                string tmp = PoziomWiekowyKOZE.ConvertIntToString(PoziomWiekowyKOZE.PrzedzialWiekowy(((BadanieKOZE)Badanie).KozeWiekMetryka));
                if (CurrentPrzedzialWiekowy != tmp && CurrentPrzedzialWiekowy.Trim().Length == 0)
                {
                    CurrentPrzedzialWiekowy = tmp;
                }
            }
        }

        /// <summary>
        /// Update writes all pending inserts, edits and deletes of the table, including a row
        /// marked deleted by Remove.
        /// </summary>
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            if (DbKartaMainRow != null && _rowViewOW != null)
            {
                var _tableAdapterManager = new karta_koze_owTableAdapter { Connection = this.Badanie.MainWindowRef.ConnectionProvider.GetConnection() };
                _tableAdapterManager.Update(_dataTableOW);
            }
        }

        /// <summary>
        /// Marks the row deleted, so a later Update removes it from the database. It also clears
        /// the interval so the next PrepareDocument derives it again from the study's age level.
        /// </summary>
        public override void Remove()
        {
            if (_rowViewOW != null)
            {
                _rowViewOW.Delete();
                _rowViewOW = null;
            }
            CurrentPrzedzialWiekowy = "";
            base.Remove();
        }

        /// <summary>
        /// Obsługa błędów w KOZE-OW
        /// </summary>
        /// <returns>0 - wymagane uzupełnienie; -1 - nic nie zaznaczono nie wymagane; -2 - nie wypełniona karta</returns>
        public int AnalizujWyniki()
        {
            // Counts the columns A to J and IH that are marked "+" or "-" and records the "-" ones
            // in GenerateKOZEOS. Returns the number of "-" columns when there are any, otherwise
            // the number of "+" columns, otherwise -1. Returns -2 when there is no row. For
            // example, A "+", B "-" and C "-" return 2 and leave B and C in the list; A "+" and B
            // "+" also return 2, with an empty list.
            int tmp = 0;
            GenerateKOZEOS.Clear();
            if (_rowViewOW == null)
            {
                // Nie wypełniona karta, nie rób nic
                return -2;
            }

            for (int i = 0; i <= iloscProb; i++)
            {
                string sProb = ((char)(65 + i)).ToString();
                if (i == iloscProb)
                {
                    sProb = "IH";
                }
                if (_rowViewOW[sProb] != null)
                {
                    // Values other than "+" and "-" are not counted, including an empty string or
                    // DBNull, which becomes "".
                    switch (_rowViewOW[sProb].ToString())
                    {
                        case "+":
                            tmp++;
                            continue;
                        case "-":
                            tmp++;
                            GenerateKOZEOS.Add(sProb);
                            break;
                        default:
                            continue;
                    }
                }
            }
            if (GenerateKOZEOS.Count > 0)
            {
                return GenerateKOZEOS.Count;
            }
            if (tmp > 0)
            {
                return tmp;
            }
            return -1;
        }

        /// <summary>
        /// Loads the embedded OcenaWstepna.xml resource on every call. It returns all nested
        /// elements, at every depth, of the first Stage whose age attribute equals the given text.
        /// Returns null when the root is not OW or when no stage matches.
        /// </summary>
        private IEnumerable<XElement> ReadXML(string age)
        {
            var doc = System.Xml.Linq.XDocument.Load(System.Windows.Application.GetResourceStream(Resources.Resource.CreateLink("OcenaWstepna.xml")).Stream);
            if (doc.Root.Name == "OW")
            {
                foreach (var itm in doc.Descendants("Stage"))
                {
                    if (itm.Attribute("age").Value == age)
                    {
                        return itm.Descendants();
                    }
                }
            }
            return null;
        }
    }
}
