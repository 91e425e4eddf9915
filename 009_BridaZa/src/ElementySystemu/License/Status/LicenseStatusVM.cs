using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CSharpClasses.Controls.Events;
using DalbeBex.Common.PrintLicenses;
using DalbeBex.Common.PrintLicenses.Models;
using DalbeBex.Controls.Events;
using Prism.Mvvm;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The licence status for the licences screens: its licences, the notices of its jobs, and the licence
    /// orders a certificate prints.
    /// </summary>
    public class LicenseStatusVM : BindableBase, ICertsViewModel
    {
        internal LicenseStatus Model { get; }

        public ObservableCollection<LicenseVMItem> LicenseItems { get; } = new ObservableCollection<LicenseVMItem>();

        public event EventHandler<ProcessNoticeEventArgs> OnProcessNotice;

        internal LicenseStatusVM(LicenseStatus model)
        {
            Model = model;
            Model.ModelChanged += Model_ModelChanged;
            RefreshLicenses();
        }

        private void Model_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            if (e.PropertyName == LicenseStatus.NOTIFY_PROCESSNOTICE)
                OnProcessNotice?.Invoke(this, (ProcessNoticeEventArgs)e.Data);
            else if (e.PropertyName == LicenseStatus.NOTIFY_LICENSESCHANGED)
                RefreshLicenses();
        }

        public void RefreshLicenses()
        {
            LicenseItems.Clear();
            foreach (var ml in Model.ModulesLicenses)
                LicenseItems.Add(new LicenseVMItem(ml, Model.IsActive(ml)));
            RaisePropertyChanged(nameof(LicenseItems));
        }

        /// <summary>
        /// The active licences grouped by the order they were granted for; an order known to the order
        /// history gives the institution's details.
        /// </summary>
        public ObservableCollection<LicenseOrder> GetLicenseOrders()
        {
            var result = new ObservableCollection<LicenseOrder>();
            foreach (var group in Model.ModulesLicenses.Where(Model.IsActive).GroupBy(ml => ml.order?.orderGUID))
            {
                var known = group.Key == null ? null : Model.OrdersHistoryM.FindOrderByGUID(group.Key);
                var lo = known != null ? new LicenseOrder(known.OrderData) : new LicenseOrder { DaneKlienta = group.First().InstitutionName };
                foreach (var ml in group)
                    lo.AddLicense((object)ml);
                result.Add(lo);
            }
            return result;
        }
    }
}
