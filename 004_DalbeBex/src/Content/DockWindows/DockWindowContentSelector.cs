/*
 * Picks the WPF template for a dock window item by trying, in order, the item's own controller,
 * the controller that masterControl holds through a BindingProxy, a generated template for command
 * items, and last the base selector; the first non-null answer wins.
 */
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.View;
using DalbeBex.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows {
    class DockWindowContentSelector : DataTemplateSelector {
        public object masterControl { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            if (item is null)
                return null;

            DataTemplate result = null;

            if ((item as IControlContent)?.Controller?.GetDataTemplate(item.GetType()) is DataTemplate e1) {
                result = e1;
            }

            if (result is null)
                if ((masterControl as BindingProxy)?.Object is IDockWindowController e2) {
                    result = e2.GetDataTemplate(item?.GetType());
                }


            if ((result is null)) {
                if (item is IControlCommand) {
                    // A command item with no registered template is shown inside a
                    // BCC_KDocumentHost built on the fly for the item's type.
                    FrameworkElementFactory factory = new FrameworkElementFactory(typeof(BCC_KDocumentHost));
                    result = new DataTemplate() { DataType = item.GetType(), VisualTree = factory };
                }

            }

            if (result == null)
                result = base.SelectTemplate(item, container);


            return result;
        }
    }
}
