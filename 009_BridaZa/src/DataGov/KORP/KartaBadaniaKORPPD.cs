/*
 * The KORP PD card lets the user pull generated summary text into its own row.
 * KSeksjaExtendedFields builds the extended summary section bound to this card's row and sends all
 * seven regenerate buttons to one handler. After the user confirms, the handler finds the matching
 * KartaBadaniaKORPP card and calls CopyDataFromDB with the button's Tag as the column name.
 * CopyDataFromDB combines the generated extension text with the value stored in that card's row.
 */
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.Sekcje;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP
{

    class KartaBadaniaKORPPD : KartaBadaniaKartaPD
    {
        public KartaBadaniaKORPPD(BadanieAC badanie)
            :base(badanie)
        {
            SortDirection = ListSortDirection.Descending;
        }


        public override List<DalbeBex.Content.Documents.KSekcja> KSeksjaExtendedFields()
        {
            var summary_ext = new KSekcja_Podsumowanie_ext(true);
            summary_ext.CreatePreBinding(RowViewPD);
            summary_ext.btRegenerate_swr.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_spr.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_sorlf.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_sorsf.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_nr.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_wn1.Click += KORPPPod_btRegenerate_Click;
            summary_ext.btRegenerate_wn2.Click += KORPPPod_btRegenerate_Click;
            return summary_ext.GetListOfSekcje();
        }

        private void KORPPPod_btRegenerate_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LanguageDict.GetText("txtCardPDDoYouWantRefresh"), LanguageDict.GetText("txtCardPDMessageTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;
            // The P card is found by its card code; if it is absent or is not a KartaBadaniaKORPP,
            // nothing happens.
            var karta = Badanie.FindKarta(KartaBadaniaKartaP.GetCardCode(Badanie)) as KartaBadaniaKORPP;
            if (karta is null)
                return;
            if (karta.RowViewKartaP != null)
            {
                // Each button's Tag holds the column name, used both for the row column and,
                // upper-cased with an A prefix, for the extension property.
                var name = (string)(sender as Button).Tag;
                CopyDataFromDB(karta.RowViewKartaP, name);
            }
        }

        public override void CopyDataFromDB(DataRowView row, string name)
        {
            var karta = Badanie.FindKarta(KartaBadaniaKartaP.GetCardCode(Badanie)) as KartaBadaniaKORPP;
            if (karta?.RowViewKartaP == null)
                return;
            try
            {
                // The extension property text comes first (e.g. ASWR for a column named swr), then
                // the row's own text, on separate lines; blank parts are dropped, so two blanks
                // give an empty string.
                RowViewPD[name] = string.Join(Environment.NewLine, new[] {
                    karta.ExtensionCardData.GetPropertyValueOrDefault<string>("A" + name.ToUpper()),
                    row[name] as string }.Where(x => !string.IsNullOrWhiteSpace(x)));
            }
            catch (Exception sre)
            {
                // Any failure is logged, and the row value is then copied unchanged.
                LogFile.Report(TraceEventType.Error, sre);
                RowViewPD[name] = row[name];
            }
        }
    }
}
