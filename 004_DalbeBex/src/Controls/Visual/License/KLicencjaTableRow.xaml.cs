/*
 * Code-behind for a single license table row; GetKSekcja wraps the whole control as one section.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DalbeBex.Content.Documents;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for KLicencjaTableRow.xaml
  /// </summary>
  public partial class KLicencjaTableRow : UserControl
  {
    public KLicencjaTableRow()
    {
      InitializeComponent();
    }

    public KSekcja GetKSekcja() => new(this, true);



    /// <summary>
    /// Expose the named parts ugLogo and reModuleLogo so the row's logo can be changed from
    /// outside.
    /// </summary>
    public UniformGrid Logo => ugLogo;
    public Image ModuleLogo => reModuleLogo;
  }
}
