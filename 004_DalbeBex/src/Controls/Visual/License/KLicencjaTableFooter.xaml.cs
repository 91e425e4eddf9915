/*
 * Code-behind for the license table footer; GetKSekcja wraps the whole control as one section,
 * with true as the flag.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for KLicencjaTableFooter.xaml
  /// </summary>
  public partial class KLicencjaTableFooter : UserControl
  {
    public KLicencjaTableFooter()
    {
      InitializeComponent();
    }

    public KSekcja GetKSekcja() => new(this, true);
  }
}
