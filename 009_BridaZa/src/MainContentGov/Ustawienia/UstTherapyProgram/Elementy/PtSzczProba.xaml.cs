/*
 * Exposes a bottom-border toggle, a ShowButton flag and an editor reference as properties that
 * raise PropertyChanged only on a real change, so XAML bindings refresh. A click on its button is
 * forwarded through ButtonClick with the control itself as argument.
 */
using DalbeBex.Common;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;

public partial class PtSzczProba : UserControl, IPtSzczProba, INotifyPropertyChanged
{
    public PtSzczProba()
    {
        // Set before InitializeComponent, so the bindings created there read true as their initial
        // value.
        ShowButton = true;
        InitializeComponent();
    }

    #region Interface Properties
    public bool BottomBorder
    {
        // Reports true only while the bottom edge is thinner than the right edge, e.g. Right 2 and
        // Bottom 1.
        get => border.BorderThickness.Bottom < border.BorderThickness.Right;
        set
        {
            if (BottomBorder == value) return;
            // True sets the bottom edge to 1. False copies the right edge into it, so with Right 2
            // the getter then reads false.
            border.BorderThickness = new Thickness(border.BorderThickness.Left, border.BorderThickness.Top,
                border.BorderThickness.Right, value ? 1 : border.BorderThickness.Right);
            OnPropertyChanged(nameof(BottomBorder));
        }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // With no subscribers the null-conditional call does nothing.
        ButtonClick?.Invoke(this);
    }
    public event SimpleEventHandler ButtonClick;

    private bool pShowButton;
    public bool ShowButton
    {
        get => pShowButton;
        set
        {
            if (pShowButton == value) return;
            pShowButton = value;
            OnPropertyChanged(nameof(ShowButton));
        }
    }

    private AdvancedTherapyEditor pAdvancedTherapyEditor;
    public AdvancedTherapyEditor AdvancedTherapyEditor
    {
        get => pAdvancedTherapyEditor;
        set
        {
            if (Equals(pAdvancedTherapyEditor, value)) return;
            pAdvancedTherapyEditor = value;
            OnPropertyChanged(nameof(AdvancedTherapyEditor));
        }
    }
    #endregion

    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    #endregion INotifyPropertyChanged
}
