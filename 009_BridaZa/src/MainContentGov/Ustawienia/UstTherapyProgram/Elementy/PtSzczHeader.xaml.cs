/*
 * Code-behind that loads this header's XAML layout and holds an editor reference that raises no
 * change notification.
 */
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;

public partial class PtSzczHeader : UserControl
{
    public PtSzczHeader()
    {
        InitializeComponent();
    }

    public AdvancedTherapyEditor AdvancedTherapyEditor { get; set; }
}
