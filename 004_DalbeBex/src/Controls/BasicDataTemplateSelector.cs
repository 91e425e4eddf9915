/*
 * Picks a DataTemplate keyed by the item's exact runtime type, searching the resources visible
 * from the container. When the item is null, the container is not a FrameworkElement, or no such
 * template exists, it falls back to the base selector.
 */
using System.Windows.Controls;
using System.Windows;

namespace DalbeBex.Controls
{
    public class BasicDataTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var element = container as FrameworkElement;
                if(element !=null )
                {
                    DataTemplate template = element.TryFindResource(new DataTemplateKey(item.GetType())) as DataTemplate;

                    if (template != null)
                    {
                        return template;
                    }
                }
            }
            return base.SelectTemplate(item, container);
        }
    }

}
