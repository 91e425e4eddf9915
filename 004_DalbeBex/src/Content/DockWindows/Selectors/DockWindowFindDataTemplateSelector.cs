/*
 * Resolves a template by a resource key built from the item's simple type name, searched from the
 * container element.
 */
using DalbeBex.Content.DockWindows.Interface;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Selectors
{
    public class DockWindowFindDataTemplateSelector : DataTemplateSelector
    {
        #region Method

        /// <summary>
        ///     SelectTemplate
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate retdt = base.SelectTemplate(item, container);
            if (retdt != null) return retdt;

            if (item != null && container is FrameworkElement fe)
            {
                // An item of type FooVM looks up the key "DataTemplateFooVM"; the namespace is
                // ignored, so two types with the same simple name share one template.
                return fe.TryFindResource("DataTemplate" + item.GetType().Name) as DataTemplate;
            }

            return null;
        }

        #endregion //Method
    }


}
