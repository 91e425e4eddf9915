/*
 * Shows an extra-materials card that stores no data. On first preparation it builds a zero-margin
 * vertical document with one section for each child element of a new KSekcja_KORP_ExtPage, and
 * every call lays out the pages again. The database overrides do nothing, and CreateDBData returns
 * false.
 */
using System.Collections.Generic;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.KORP.Version.Sekcje;
using BridaZa.Documents.Common;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards.Tests;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using System.Windows;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff;
using BridaZa.Documents.General.Interface;
using System.Windows.Controls;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.KORP
{
    internal class KartaBadaniaKORPExtPages : KartaBadania, IKartaGeneral
    {
        KSekcja_KORP_ExtPage _sekcja_korp_ext;

        public KartaBadaniaKORPExtPages(BadanieKORP badanie)
            : base(badanie, "Materialy", "Materiały Dodatkowe")
        {
            Margin = new Thickness(0);
        }

        /// <summary>
        /// Reads _sekcja_korp_ext, so it works only after PrepareDocument has created it. Each
        /// child becomes its own section, and a child that is not a FrameworkElement fails the cast
        /// in the loop.
        /// </summary>
        public List<KSekcja> GetListOfSekcje()
        {
            var ret = new List<KSekcja>();
            foreach (FrameworkElement uie in _sekcja_korp_ext.Elementy.Children)
            {
                var s = new KSekcja(uie, true);
                
                ret.Add(s);
            }
            return ret;
        }

        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null) PrepareDocument();
            this.BadanieContent = Dokument;
            return this.Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // The document and its sections are built once; later calls only repeat CreatePages on
            // the existing document.
            if (Dokument == null)
            {
                var dokument = new KDokumentWithAutoDataContext(this, new KPageProperties(new Thickness(0), System.Windows.Controls.Orientation.Vertical));
                dokument.CutContentByPrinterAreaMargin = true;
                Dokument = dokument;

                _sekcja_korp_ext = new KSekcja_KORP_ExtPage();
                Dokument.AddSekcje(GetListOfSekcje());
            }

            Dokument.CreatePages();
        }

        /// <summary>
        /// Returns false without creating any database rows.
        /// </summary>
        public override bool CreateDBData()
        {
            return false;
        }

        public override void LoadCardFromBase()
        {
        }
        public override void SaveCardToBase()
        {
        }

        public override void Remove()
        {
        }

        public bool CanChangeBirdDate() {
            return true;
        }
    }
}
