/*
 * Code-behind that only loads the XAML layout of this corner control.
 */
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;

public partial class PtSzczHeaderCorner : UserControl
{
    public PtSzczHeaderCorner()
    {
        InitializeComponent();
    }
}
