/*
 * Instruction block whose children in spContent are handed out as separate document sections
 * instead of one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Visual.License
{
  /// <summary>
  /// Interaction logic for KLicencjaInstrukcja.xaml
  /// </summary>
  public partial class KLicencjaInstrukcja : UserControl
  {
    public KLicencjaInstrukcja()
    {
      InitializeComponent();
    }

    public List<FrameworkElement> GetListOfSekcje()
    {
      var list = new List<FrameworkElement>();
      foreach (FrameworkElement child in spContent.Children)
      {
        // Each child gets the control's DataContext, read at call time, so bindings still resolve
        // once the child is placed on its own. Set DataContext before calling.
        child.DataContext = this.DataContext; // distribute data
        list.Add(child);
      }

      return list;
    }
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }
  }
}
