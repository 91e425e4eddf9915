using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using BridaZa.Authentication.Features.Teams.Interfaces;

namespace BridaZa.Authentication.Features.Teams.Views
{
    /// <summary>
    /// Sections of an employee team's profile, one per element of its panel; the access border
    /// holds the team's members and access.
    /// </summary>
    public partial class EmployeeTeamProfileView : UserControl, IBranchAndTeamProfileView
    {
        public EmployeeTeamProfileView()
        {
            InitializeComponent();
        }

        public IEnumerable<KSekcja> GetKSekcje()
        {
            if (Content is Panel panel)
            {
                foreach (FrameworkElement element in panel.Children)
                    yield return new KSekcja(element, true);
            }
        }
    }
}
