/*
 * Code-behind for a user control whose constructor loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace BridaZa.Patients.Features.Groups.Views;

public partial class GroupLineUpElement : UserControl
{
    public GroupLineUpElement()
    {
        this.InitializeComponent();
    }
}
