using System.Collections.ObjectModel;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The order history for the licences screen, newest first; follows the history's changes.
    /// </summary>
    public class OrdersHistoryVM
    {
        public OrdersHistory Model { get; }
        public ObservableCollection<HistoryVMItem> HistoryItems { get; } = new ObservableCollection<HistoryVMItem>();

        public OrdersHistoryVM(OrdersHistory model)
        {
            Model = model;
            Model.ModelChanged += (s, e) => Refresh();
            Refresh();
        }

        public void Refresh()
        {
            HistoryItems.Clear();
            for (int i = Model.Orders.Count - 1; i >= 0; i--)
                HistoryItems.Add(new HistoryVMItem(Model.Orders[i]));
        }
    }
}
