/*
 * Matches PtSzczProba member for member. The bottom-border toggle, ShowButton flag and editor
 * reference raise PropertyChanged only on a real change, and a button click is forwarded through
 * ButtonClick with this control as argument.
 */
using DalbeBex.Common;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;

public partial class PtSzczProbaOnlyBt : UserControl, IPtSzczProba, INotifyPropertyChanged
{
    public PtSzczProbaOnlyBt()
    {
        // Assigned before InitializeComponent so the bindings it creates start from true.
        ShowButton = true;
        InitializeComponent();
    }

    #region Interface Properties
    public bool BottomBorder
    {
        // Example: Right 2 and Bottom 1 reads true, while equal edges read false.
        get => border.BorderThickness.Bottom < border.BorderThickness.Right;
        set
        {
            if (BottomBorder == value) return;
            // Setting false makes Bottom equal Right, which the getter reads as false. Setting
            // true makes Bottom 1.
            border.BorderThickness = new Thickness(border.BorderThickness.Left, border.BorderThickness.Top,
                border.BorderThickness.Right, value ? 1 : border.BorderThickness.Right);
            OnPropertyChanged(nameof(BottomBorder));
        }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        ButtonClick?.Invoke(this);
    }

    private AdvancedTherapyEditor pAdvancedTherapyEditor;
    public AdvancedTherapyEditor AdvancedTherapyEditor
    {
        get => pAdvancedTherapyEditor;
        set
        {
            // Static Equals also handles null on either side, so assigning null to an editor that
            // is already null raises nothing.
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

    #region Button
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
    #endregion
}
