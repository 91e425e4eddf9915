/*
 * Code-behind for the menu bar view, plus a template selector that picks a data template by the
 * runtime type of each menu item.
 */
using System.Windows.Controls;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;


namespace DalbeBex.Content.DockWindows.MenuBar
{
    /// <summary>
    /// Interaction logic for MenuBarView.xaml
    /// </summary>
    public partial class MenuBarView : UserControl
    {
        public MenuBarView()
        {
            InitializeComponent();
        }
    }

    public class MenuDataTemplateSelector : DataTemplateSelector
    {
        public System.Windows.DataTemplate ButtonDataTemplate { get; set; }
        public System.Windows.DataTemplate CheckBoxTemplate { get; set; }
        public System.Windows.DataTemplate MagnifityDataTemplate { get; set; }

        /// <summary>
        /// Checks run in a fixed order: ButtonItem, then CheckBoxItem, then the magnification
        /// module. A matching type whose template property was never set returns null. Any other
        /// type falls back to the base selector.
        /// </summary>
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (item is ButtonItem)
            {
                return ButtonDataTemplate;
            }
            
            if (item is CheckBoxItem)
            {
                return CheckBoxTemplate;
            }
            if (item is Modules.MagnificationModule)
            {
                return MagnifityDataTemplate;
            }
            return base.SelectTemplate(item, container);
        }

    }
}
