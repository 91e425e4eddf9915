/*
 * Lets the user pick one of several configuration files found in the program's folder under the
 * common application data directory. Init fills a name-to-path dictionary that the read-only
 * Configurations view exposes, so Init must run before the list is shown. SelectCommand is enabled
 * only while SelectedValue is set; executing it saves the choice under the current user's registry
 * key and raises a status change from NotSelected to Selected. LoadSelected reads the last saved
 * choice back, and CloseCommand ends the process.
 */
using BridaZa.Stuff.Components;
using BridaZa.Stuff.Services;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using DalbeBex.Diagnostic;

namespace BridaZa.Launcher.ViewModels
{
    public class ConfigurationPath : BindableBase, IComponentBasic
    {
        /// <summary>
        /// Keys are file names without extension and values are full paths; Configurations wraps
        /// this same instance, so Clear and Add in Init show through it.
        /// </summary>
        private readonly Dictionary<string, string> configurations = new();
        private string selectedValue;
        private ISystemManager systemManager;

        public event EventHandler<StatusChangedEventArgs>? StatusChangedEvent;
        public ReadOnlyDictionary<string, string> Configurations { get; }
        public string SelectedValue
        {
            get => selectedValue;
            set
            {
                if (string.Equals(selectedValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref selectedValue, value);
                // Re-evaluates CanSelectExecute so the select button follows the new value.
                SelectCommand?.RaiseCanExecuteChanged();

            }
        }
        public string Title => "Wybierz dostępną konfigurację.";
        public string Text => "Program BridaZa wykrył różne pliki konfiguracyjne.\n\nWybierz jeden z nich, aby uruchomić program.";
        public DelegateCommand SelectCommand { get; }
        public DelegateCommand CloseCommand { get; }

        public ConfigurationPath(ISystemManager systemManager)
        {
            this.systemManager = systemManager;

            Configurations = new ReadOnlyDictionary<string, string>(configurations);
            SelectCommand = new DelegateCommand(SelectExecute, CanSelectExecute);
            CloseCommand = new DelegateCommand(CloseExecute);
        }

        public void Init()
        {
            // Clearing first makes a repeated Init rebuild the list instead of adding to it.
            configurations.Clear();
            string mainPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Solveno", "BridaZa");
            // Only files directly in that folder match; if the folder does not exist GetFiles
            // throws and Init fails.
            string[] files = Directory.GetFiles(mainPath, "*.config");
            foreach (var fullPath in files)
            {
                string name = Path.GetFileNameWithoutExtension(fullPath);
                if (configurations.ContainsKey(fullPath))
                {
                    LogFile.Report(TraceEventType.Error, new Exception("Zdublowana konfiguracja: " + fullPath));
                    continue;
                }
                // For example, main.config is listed under the key main with its full path as the
                // value.
                configurations.Add(name, fullPath);
            }

            // The dictionary raises no change notifications of its own, so bindings are told
            // explicitly that the list changed.
            RaisePropertyChanged(nameof(Configurations));
        }

        private void CloseExecute()
        {
            Environment.Exit(0);
        }

        private void SelectExecute()
        {
            // Saving comes first, but its failures are swallowed, so the status change is raised
            // even when the registry write failed.
            SaveSelectedValue();

            StatusChangedEvent?.Invoke(this, new StatusChangedEventArgs("NotSelected", "Selected"));
        }

        private bool CanSelectExecute()
        {
            return SelectedValue != null;
        }

        public string? LoadSelected()
        {
            const string keyPath = @"Software\Solveno\BridaZa";
            const string valueName = "LastOpenMachineConfig";

            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(keyPath);
                if (key != null)
                {
                    // Returns null and clears SelectedValue when the key exists but the value is
                    // missing or not a string; returns an empty string, leaving SelectedValue
                    // unchanged, when the key is absent or reading throws.
                    string? value = key.GetValue(valueName) as string;
                    SelectedValue = value!;

                    return value;
                }
            }
            catch (Exception)
            { }

            return string.Empty;
        }

        private void SaveSelectedValue()
        {
            const string keyPath = @"Software\Solveno\BridaZa";
            const string valueName = "LastOpenMachineConfig";

            try
            {
                // CreateSubKey opens the key or creates it; SelectedValue is non-null here because
                // SelectCommand runs only when CanSelectExecute holds, and any registry error is
                // ignored.
                using var key = Registry.CurrentUser.CreateSubKey(keyPath);
                key.SetValue(valueName, SelectedValue);
            }
            catch (Exception)
            { }
        }
    }
}
