/*
 * Turns the children of the view's root panel into KSekcja sections, lazily as the caller
 * enumerates. Borders named as the access or patients collection become element-less sections
 * carrying only that name, and every other child is wrapped as itself.
 */
using DalbeBex.Content.Documents;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Authentication.Features.Teams.Interfaces;

namespace BridaZa.Patients.Features.Groups.Views;

public partial class GroupProfileView : IBranchAndTeamProfileView
{
    internal const string COLLECTION_ACCESS = nameof(collection_access);
    internal const string COLLECTION_PATIENTS = "collection_patients";
    public GroupProfileView()
    {
        InitializeComponent();
    }
    
    public IEnumerable<KSekcja> GetKSekcje()
    {
        // If Content is not a Panel, the sequence is empty.
        if(Content is Panel panel)
        {
            foreach (FrameworkElement element in panel.Children)
            {
                if (element is Border border)
                {
                    switch (border.Name)
                    {
                        case COLLECTION_ACCESS:
                        case COLLECTION_PATIENTS:
                            yield return new KSekcja(null, true) { Name = border.Name };
                            // Skips the default yield below, so each named border gives exactly
                            // one section.
                            continue;
                    }
                }

                yield return new KSekcja(element, true);
            }
        }
    }
}
