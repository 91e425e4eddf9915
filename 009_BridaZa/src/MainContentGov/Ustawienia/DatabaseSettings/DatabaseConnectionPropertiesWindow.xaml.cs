/*
 * Hosts the database connection settings dialog: the constructor builds a DatabaseOptionsVM from
 * the machine config and wires the dbOptions control's callbacks, and each outcome closes the
 * window with its own CloseResult. The hiding ShowDialog returns that CloseResult.
 */
using DalbeBex;
using DalbeBex.Common;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Services.Configs;
using BridaZa.Stuff.Components;
using System.Windows;

namespace BridaZa.MainContentGov.Ustawienia.DatabaseSettings;
/// <summary>
/// Interaction logic for DatabaseConnectionPropertiesWindow.xaml
/// </summary>
public partial class DatabaseConnectionPropertiesWindow : Window, IView
{

    public DatabaseOptionsVM DatabaseOptionsVM { get; private set; }

    public CloseResult DialogCloseResult { get; private set; }

    public DatabaseConnectionPropertiesWindow(ConfigPaths configPaths, IConnectionConfigElement config)
    {
        DatabaseOptionsVM = new DatabaseOptionsVM(configPaths, config);
        // Settings are loaded from the machine config before InitializeComponent builds the XAML
        // tree.
        DatabaseOptionsVM.LoadFromMachineConfig();
        InitializeComponent();

        // dbOptions is a named XAML element, so it exists only after InitializeComponent and must
        // be wired here.
        dbOptions.AfterOnlySaveAction = AfterOnlySaveExecute;
        dbOptions.AfterJoinAndSaveAction = AfterJoinAndSaveExecute;
        dbOptions.ConnectionFaultAction = ConnectionFaultExecute;

        Title += " - " + WPFCommonFunctions.GetAssemblyProduct() + " " + WPFCommonFunctions.GetAssemblyVersion();
    }

    private void AfterOnlySaveExecute()
    {
        CloseDialog(CloseResult.OnlySaved);
    }

    private void AfterJoinAndSaveExecute()
    {
        CloseDialog(CloseResult.ConnectedAndSaved);
    }

    private void ConnectionFaultExecute()
    {
        // The save button is revealed only after a connection fault, so settings can be kept
        // without connecting.
        btSave.Visibility = Visibility.Visible;
    }

    private void btSave_Click(object sender, RoutedEventArgs e)
    {
        dbOptions.OnlySaveExecute();
    }

    private void btJoin_Click(object sender, RoutedEventArgs e)
    {
        dbOptions.JoinAndSaveExecute();
    }

    public IComponentViewModel ViewModel
    {
        get
        {
            // Yields null when the DataContext is not an IComponentViewModel.
            return this.DataContext as IComponentViewModel;
        }
        set
        {
            this.DataContext = value;
        }
    }

    private void btCancel_Click(object sender, RoutedEventArgs e)
    {
        CloseDialog(CloseResult.Cancel);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {

    }

    private void CloseDialog(CloseResult result)
    {
        // Stored before DialogResult is set, because setting DialogResult closes the window.
        // Cancel also sets it to true, so callers must read CloseResult.
        DialogCloseResult = result;
        DialogResult = true;
    }

    public CloseResult ShowDialog()
    {
        base.ShowDialog();
        // If the window was closed another way, this is still the default Cancel (0).
        return DialogCloseResult;
    }

    public enum CloseResult
    {
        Cancel = 0,
        ConnectedAndSaved = 1,
        OnlySaved = 2,
    }
}
