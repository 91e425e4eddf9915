using System;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// One order of the order history as the licences screen lists it.
    /// </summary>
    public class HistoryVMItem
    {
        internal OrdersHistory.OneOrderJson OrderRef { get; }

        internal HistoryVMItem(OrdersHistory.OneOrderJson orderRef)
        {
            OrderRef = orderRef;
        }

        public DateTime OrderDate => OrderRef.OrderData.date.ToLocalTime();
        public OrderServerState State => OrderRef.State;
        public bool NotOrderButIdentifiers => OrderRef.OrderData.isIdentifiersOrder;
        public string InstitutionName => OrderRef.OrderData.institutionName;
    }
}
