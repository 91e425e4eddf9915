/*
 * Describes an element with settable BottomBorder and ShowButton flags, a ButtonClick event of
 * type SimpleEventHandler, and an object DataContext that a FrameworkElement subclass can satisfy
 * with its own property.
 */
using System.Windows;
using System.Windows.Controls;




using CSharpClasses.Controls.Events;
using CSharpClasses.Controls;
using CSharpClasses.Controls.Wizard;

using CSharpClasses.Common;

namespace BridaZa.MainContentGov.Ustawienia.UstPlanTerapii.Elementy
{
    internal interface IPtSzczProba
    {
        bool BottomBorder { get; set; }
        event SimpleEventHandler ButtonClick;
        bool ShowButton { get; set; }

        object DataContext { get; set; }
    }
}
