using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Selectors
{
    public class ContentHostSelector : DataTemplateSelector
    {
        #region Method

        /// <summary>
        ///     SelectTemplate
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is not null)
            {
                // FrameworkElements get no template and render themselves. Other items get the
                // template registered for their runtime type with the nearest dock window
                // controller; a window with none of its own (the main window, a study's) finds the
                // view as a controller's selector does (resources, then the view by its name).
                if (item is not FrameworkElement)
                {
                    Interface.IDockWindowController viewProperties = DockWindowController.FindParentDockWindowController(container);
                    DataTemplate registered = viewProperties?.DataTemplateSelector.GetDataTemplate(item.GetType());
                    return registered ?? new DockWindowContentSelector().SelectTemplate(item, container);
                }
            }
            return null;
        }

        #endregion //Method
    }
}
