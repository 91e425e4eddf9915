using DalbeBex.Common;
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
        /// The style of the order's window, which its send bookmark takes.
        /// </summary>
        StyleResourcesType CurrentStyleType => StyleResourcesType.Edit;
        /// <summary>
        /// Locks editing and the summary tab.
        /// </summary>
        void LockEditAndSummaryBookmark();
        void CloseOrder();
    }
}
