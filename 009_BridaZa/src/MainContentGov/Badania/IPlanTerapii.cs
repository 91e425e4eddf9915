/*
 * Extends IDockWindowContent, so an implementation must supply the dock window content, both
 * menus, an owner and a close call, as well as the current badaniaRow from badanieDataSet.
 */
using System.Windows;
using System.Windows.Controls;




using CSharpClasses.Controls.Events;
using CSharpClasses.Controls;
using CSharpClasses.Controls.Wizard;

using CSharpClasses.Common;
using DalbeBex.Content.DockWindows;
using BridaZa.Documents;

namespace BridaZa.MainContentGov.Badania
{
    internal interface IPlanTerapii : IDockWindowContent
    {

        
        badanieDataSet.badaniaRow CurrentBadanieRow { get; }

    }

   
}
