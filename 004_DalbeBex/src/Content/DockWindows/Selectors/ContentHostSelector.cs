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
                // controller, or null if there is none.
                if (item is not FrameworkElement)
                {
                    Interface.IDockWindowController viewProperties = DockWindowController.FindParentDockWindowController(container);
                    if (viewProperties is not null)
                    {
                        return viewProperties.DataTemplateSelector.GetDataTemplate(item.GetType());
                    }
                }
            }
            return null;
        }

        #endregion //Method
    }
}
