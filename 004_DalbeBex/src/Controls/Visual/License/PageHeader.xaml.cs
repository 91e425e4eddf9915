/*
 * Page header with a subtitle that is hidden by default and whose text is empty by default,
 * exposed as dependency properties for binding.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for PageHeader.xaml
  /// </summary>
  public partial class PageHeader : UserControl
  {
    public PageHeader() => InitializeComponent();

    public static readonly DependencyProperty SubTitleVisibleProperty = DependencyProperty.Register("SubTitleVisible", typeof(Visibility), typeof(PageHeader), new PropertyMetadata(Visibility.Hidden));
    public static readonly DependencyProperty SubTitleTextProperty = DependencyProperty.Register("SubTitleText", typeof(string), typeof(PageHeader), new PropertyMetadata(""));

    public System.Windows.Visibility SubTitleVisible
    {
      get => (System.Windows.Visibility)GetValue(SubTitleVisibleProperty);
      set => SetValue(SubTitleVisibleProperty, value);
    }

    public string SubTitleText
    {
      get => (string)GetValue(SubTitleTextProperty);
      set => SetValue(SubTitleTextProperty, value);
    }

    /// <summary>
    /// The section wraps the inner Sekcja element rather than the whole control and forces a new
    /// page. The control's DataContext is copied to Sekcja at call time, so it must be set before
    /// this call for bindings to resolve.
    /// </summary>
    public KSekcja GetKSekcja()
    {
      KSekcja ret = new(Sekcja, true);
      ret.OptionsStartNewPage = true;
      Sekcja.DataContext = this.DataContext;
      return ret;
    }
  }
}
