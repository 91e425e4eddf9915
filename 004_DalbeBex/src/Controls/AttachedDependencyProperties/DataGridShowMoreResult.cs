/*
 * Declares two attached values for a "show more results" feature: a string ShowNextResultInfo,
 * which defaults to an empty string, and an ICommand ShowNextResultCommand. The command has no
 * default and reads as null. Neither has a change callback, so they act only where templates or
 * code read them.
 */
using System.Windows;
using System.Windows.Input;
using DalbeBex.Common;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class DataGridShowMoreResult : DependencyObject
    {
        public static readonly DependencyProperty ShowNextResultInfoProperty =
            DependencyProperty.RegisterAttached("ShowNextResultInfo", typeof(string), typeof(DataGridShowMoreResult), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ShowNextResultCommandProperty =
            DependencyProperty.RegisterAttached("ShowNextResultCommand", typeof(ICommand), typeof(DataGridShowMoreResult), new PropertyMetadata());

        public static ICommand GetShowNextResultCommand(DependencyObject obj) => (ICommand) obj.GetValue(ShowNextResultCommandProperty);

        public static void SetShowNextResultCommand(DependencyObject obj, ICommand value) => obj.SetValue(ShowNextResultCommandProperty, value);

        public static string GetShowNextResultInfo(DependencyObject obj) => (string) obj.GetValue(ShowNextResultInfoProperty);

        public static void SetShowNextResultInfo(DependencyObject obj, string value) => obj.SetValue(ShowNextResultInfoProperty, value);
    }
