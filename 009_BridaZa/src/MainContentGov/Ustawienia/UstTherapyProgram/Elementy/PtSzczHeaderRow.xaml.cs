/*
 * Code-behind that only loads the XAML layout of this row.
 */
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;

public partial class PtSzczHeaderRow : UserControl
{
    public PtSzczHeaderRow()
    {
        InitializeComponent();
    }
}
