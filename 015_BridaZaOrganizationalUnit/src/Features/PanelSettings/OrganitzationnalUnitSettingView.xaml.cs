/*
 * WPF user control code-behind with no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace BridaZa.OrganizationalUnit.Features.PanelSettings;

public partial class OrganitzationnalUnitSettingView : UserControl
{
    public OrganitzationnalUnitSettingView()
    {
        InitializeComponent();
    }
}
