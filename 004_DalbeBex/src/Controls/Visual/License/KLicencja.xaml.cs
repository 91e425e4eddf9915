/*
 * Code-behind for the order-details block. GetKSekcja wraps the whole control in a KSekcja with
 * true as the flag, and the data-context handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for KLicencja.xaml
  /// </summary>
  public partial class KLicencja : UserControl
  {
    public KLicencja()
    {
      InitializeComponent();
    }

    public KSekcja GetKSekcja() => new(this, true);

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }
  }
}
