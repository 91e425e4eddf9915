using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Pages;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Selectors
{
    /// <summary>
    /// Class DockWindowSelector selects the datatemplate for the please-wait page and for dock window controllers.
    /// </summary>
    public class DockWindowSelector : DataTemplateSelector
    {
        /// <summary>
        /// GetSet the Controll which the ItemConroll is in.
        /// </summary>
        public object ParentControl { get; set; }

        /// <summary>
        /// Datatemplate for Standard Host
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        /// <summary>
        /// SelectTemplate implemented
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The wait page template is looked up in ParentControl's resources, not the
            // container's. Without ParentControl the wait page falls through to the later checks.
            FrameworkElement fe = this.ParentControl as FrameworkElement;
            if (fe is not null && item is PagePleaseWaitMV)
            {
                return fe.TryFindResource(new DataTemplateKey { DataType = typeof(PagePleaseWaitMV) }) as DataTemplate;
            }

            // Every dock window controller shares the one ContentTemplate.
            if (item is IDockWindowController)
            {
                return ContentTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
