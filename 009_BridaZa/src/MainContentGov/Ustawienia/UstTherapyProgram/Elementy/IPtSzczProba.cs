/*
 * Element contract: BottomBorder and ShowButton toggles, a ButtonClick event, plus DataContext and
 * MaxWidth, which a WPF FrameworkElement already provides with matching types.
 */
using DalbeBex.Common;
using System;
using System.Windows;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy
{
    interface IPtSzczProba
    {
        bool BottomBorder { get; set; }
        event SimpleEventHandler ButtonClick;
        bool ShowButton { get; set; }
        Object DataContext { get; set; }
        double MaxWidth { get; set; }
    }

}
