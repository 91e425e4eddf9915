using DalbeBex.Content.DockWindows.Selectors;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Status;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller
{
    /// <summary>
    /// Controls one licence order and its summary screens.
    /// </summary>
    public interface IOrderController
    {
        LicenseStatusVM LicenseStatusVM { get; }
        LicenseOrder Order { get; }
        DockWindowContentSelector DataTemplateSelector { get; }
        /// <summary>
        /// Locks editing and the summary tab.
        /// </summary>
        void LockEditAndSummaryBookmark();
        void CloseOrder();
    }
}
