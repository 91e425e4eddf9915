/*
 * Page footer whose section can be adjusted before use. It also offers a PageCode dependency
 * property for binding.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for PageFooter.xaml
  /// </summary>
  public partial class PageFooter : UserControl
  {
    public PageFooter() => InitializeComponent();

    public static readonly DependencyProperty PageCodeProperty = DependencyProperty.Register("PageCode", typeof(string), typeof(PageFooter));

    public string PageCode
    {
      get => (string)GetValue(PageCodeProperty);
      set => SetValue(PageCodeProperty, value);
    }



    /// <summary>
    /// withTopMargin sets a 5-unit top margin. hasTopLine false zeroes only the top border and
    /// keeps the other sides. The section wraps the inner footerGrid, not the control, and is
    /// marked to connect to the previous section.
    /// </summary>
    public KSekcja GetKSekcja(bool withTopMargin = false, bool hasTopLine = true)
    {
      if (withTopMargin)
        footerGrid.Margin = new Thickness(0, 5, 0, 0);
      if (!hasTopLine)
        footerGrid.BorderThickness = new Thickness(footerGrid.BorderThickness.Left, 0,
          footerGrid.BorderThickness.Right, footerGrid.BorderThickness.Bottom);
      return new(footerGrid, true) { OptionsConnectPrev = true };
    }
  }
}
