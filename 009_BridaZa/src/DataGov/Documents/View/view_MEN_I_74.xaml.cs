/*
 * Supplies the view's layout as document sections: each child of the structs panel receives the
 * given data context and becomes one KSekcja.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section.Division;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.Documents.View
{
    /// <summary>
    /// Logika interakcji dla klasy view_MEN_I_74.xaml
    /// </summary>
    public partial class view_MEN_I_74 : UserControl
    {
        public view_MEN_I_74()
        {
            InitializeComponent();
        }

        #region Document
        public IEnumerable<KSekcja> GetKSekcje(object dataContext)
        {
            foreach (var elem in structs.Children)
            {
                ((FrameworkElement)elem).DataContext = dataContext;
                // Children that implement IControlMultiPart of TextBox go through
                // KSekcjaDivCreator.Create; all others are wrapped whole. Because the method
                // yields, each DataContext is set only when the caller reaches that child.
                if (elem is IControlMultiPart<System.Windows.Controls.TextBox>)
                    yield return KSekcjaDivCreator.Create(elem as IControlMultiPart<System.Windows.Controls.TextBox>);
                else
                    yield return (new KSekcja((FrameworkElement)elem, true));
            }
        }
        #endregion
    }
}
