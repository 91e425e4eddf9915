/*
 * Builds the paginated B card for one sphere of a KORP study. CurrentSfera must be set first. Its
 * third character picks the sphere, its first character picks which ages are printed, and the
 * whole value is appended to the page code. PrepareDocument adds a header and identification
 * sections. Then, for each chosen age that has a level in the sphere, it adds that level's
 * sections, all bound to one new table row, with comment blocks, page breaks and, when needed, a
 * footnote.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DalbeBex.Content.Documents;
using DalbeBex.Support;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.KORP.Version.Sekcje;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Studies.General.Cards.Tests;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Common.Documents;

namespace BridaZa.DataGov.KORP
{
    internal class KartaBadaniaKORPB : KartaBadania
    {
        // Warstwa prezentacji
        CardDocumentId _documentId;
        private System.Data.DataRowView _rowViewAC = null;
        BadanieKORP _badanieKORP;

        List<KSekcja_Sfera> _listSphere = new List<KSekcja_Sfera>();
        /// <summary>
        /// Expected to hold at least three characters; a null or shorter value makes
        /// PrepareDocument return before any sections are added.
        /// </summary>
        public string CurrentSfera;

        public KartaBadaniaKORPB(BadanieKORP badanie)
            : base(badanie, "KP-B", "KORP-B")
        {
            _badanieKORP = badanie;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null) PrepareDocument();
            BadanieContent = Dokument;
            return BadanieContent;
        }

        protected override string GetTitleShordCardCode()
        {
            return Title + CurrentSfera;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // The sphere is matched by comparing the third character of CurrentSfera with each
            // sphere's Type; a null or too short value, or no match, ends preparation here.
            var findSphere = (CurrentSfera == null || CurrentSfera.Length < 3) ? null : _badanieKORP.DocumentSchemaManager.Spheres.FirstOrDefault(x => x.Type == CurrentSfera[2].ToString());
            if (CurrentSfera != null && CurrentSfera.Length < 3 || findSphere == null)
            {
                return;
            }

            var pageHdr = new PageHeader(this)
            {
                PageCode = GetTitleShordCardCode(),
                PageTitle = findSphere.FullTitle
            };
            _documentId = new CardDocumentId();

            Dokument = new KDokumentWithAutoDataContext(this);
            Dokument.AddSekcje(pageHdr.GetKSekcja());
            Dokument.AddSekcje(_documentId.GetListOfSekcje());

            Dokument.FooterCreator = FooterCreator;

            // One new row is added to the table's default view and given to every age group, so
            // all groups on this card share that row.
            _rowViewAC = ((System.Data.DataTable)_badanieKORP.TableFragmentBadania).DefaultView.AddNew();

            List<KDocuments.BridaZa.Schema.DocumentElements.Age> agesToUse = new List<KDocuments.BridaZa.Schema.DocumentElements.Age>();

            // Traced from the condition below: when CurrentSfera starts with '2', only ages shown
            // in year are kept, minus the one starting at 2; otherwise ages not shown in year are
            // kept, plus that in-year age starting at 2.
            foreach (var age in _badanieKORP.DocumentSchemaManager.AgeCollection.Ages)
            {
                //two left is only in year shown
                //if the age from is 2 and it is shown in year than two must be left 
                if (((CurrentSfera[0] == '2') == age.ShowInYear) != (age.From == 2 && age.ShowInYear))
                {
                    agesToUse.Add(age);
                }
            }

            int countOfAge = 0;

            bool hasGloski = false;
            bool startNewPage = false;

            foreach (var ageToPrint in agesToUse)
            {
                // Ages with no level in this sphere add nothing and leave countOfAge unchanged.
                Level currLevel = findSphere.Levels.FirstOrDefault(x => x.Age == ageToPrint.AgeCodeName);

                if (currLevel != null)
                {
                    SphereGroup StudyYear = new SphereGroup(currLevel, _rowViewAC, null, null, (Badanie as BadanieAC).HeightDefaultLine)
                    {
                        ShowAge = Visibility.Visible,
                        Title = currLevel.TitleForCardB,
                    };

                    // Past the third age countOfAge runs one ahead (see below), so it is taken back
                    // by one to find the last age.
                    var listSkejca = StudyYear.GetListOfSekcje(((countOfAge > 2 ? countOfAge - 1 : countOfAge) == agesToUse.Count - 1) ? (-1) : 100);

                    // The flag set after a comment block makes the next group's first section
                    // start a new page; it is cleared once used.
                    if (startNewPage && listSkejca.Count > 0)
                    {
                        listSkejca[0].OptionsStartNewPage = true;
                        startNewPage = false;
                    }

                    Dokument.AddSekcje(listSkejca);

                    // Any group with stars makes the card end with a footnote section.
                    hasGloski |= StudyYear.HasStars;

                    // Comment blocks follow the third printed age and the last. With five ages
                    // countOfAge runs 0, 1, 2, then jumps to 4 and 5. The fifth age gives 5 - 1 =
                    // 4 = Count - 1, so it is passed -1 and the others 100, and 6 > 5 adds the
                    // closing comment block.
                    if (countOfAge == 2 || (countOfAge + 1 > agesToUse.Count))
                    {
                        var a = new CardComments() { Orientation = System.Windows.Controls.Orientation.Horizontal };
                        Dokument.AddSekcje(a.GetSekcja(true));
                        startNewPage = true;
                        ++countOfAge;
                    }
                    ++countOfAge;
                }
            }
            if (hasGloski)
            {
                var footNote = new FootNote(new FootNoteParagraph(1));
                var fnsek = footNote.GetKSekcja();
                Dokument.AddSekcje(fnsek);
            }
            // Pages are laid out only after every section has been added.
            Dokument.CreatePages();
        }
    }
}
