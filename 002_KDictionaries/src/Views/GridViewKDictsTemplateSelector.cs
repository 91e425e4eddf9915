/*
 * Picks a grid template from the view model of the selected tab in the nearest TabControl
 * ancestor, not from the item being templated.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using KDictionaries.ViewModels;

namespace KDictionaries.Views;

public class GridViewKDictsTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Falls back to the base selector when the container is not a FrameworkElement or no
        // ancestor TabControl has a selection.
        if (container is not FrameworkElement element || WPFCommonFunctions.FindVisualParent<TabControl>(container) is not { SelectedItem: { } } tabControl)
            return base.SelectTemplate(item, container);
        if (tabControl.SelectedItem is IUniversalViewModel)
            return element.TryFindResource("UniversalViewModel") as DataTemplate;
        // Otherwise the resource key is the selected view model's class name, for example
        // JobTitlesViewModel; if no such resource exists, the result is null.
        return element.TryFindResource(tabControl.SelectedItem.GetType().Name) as DataTemplate;
    }
}
