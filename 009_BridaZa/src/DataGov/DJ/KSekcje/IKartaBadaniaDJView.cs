/*
 * A one-method view contract that hands its sections back as a List of KSekcja; implementers
 * decide how that list is built.
 */
using DalbeBex.Content.Documents;
using BridaZa.Database;
using BridaZa.Documents;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BridaZa.DataGov.DJ.KSekcje
{
    interface IKartaBadaniaDJView
    {
        List<KSekcja> GetKSekcjaList();
    }
}
