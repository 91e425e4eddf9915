/*
 * Requires a type to return its sections as a list of FrameworkElement and to accept card data: a
 * KartaBadania, a card name, a DataRowView, a daty_badan table and a karta_main row.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;

using BridaZa.Documents;
using BridaZa.Documents.General;

namespace BridaZa.DataGov.KORP.Ogolne.Interface
{
    interface IKSekcja_Wywiad
    {
        List<FrameworkElement> GetListOfSekcje();

        void SetData(KartaBadania kartaBadania, string kartaName, DataRowView dataRowView, badanieDataSet.daty_badanDataTable datyBadan, badanieDataSet.karta_mainRow kartaMain);
    }
}
