/*
 * Contract for a view model that hands out license orders as an observable collection.
 */
using DalbeBex.Common.PrintLicenses.Models;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace DalbeBex.Common.PrintLicenses
{
    public interface ICertsViewModel
    {
        ObservableCollection<LicenseOrder> GetLicenseOrders();
    }
}
