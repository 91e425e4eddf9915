/*
 * Two WPF code-behind parts edit one three-state answer in a text box with a popup, popTextBox.
 * Stored "1" and "0" show as "+" and "-", and any other value shows blank; when read back, "+"
 * gives "1", "-" gives "0", and anything else gives "e". Keys and popup buttons set the text,
 * close the popup, and ask the OnValueChangedAcc subscriber to accept or reject the value. On
 * acceptance the value is remembered and focus moves to the next control; on rejection the text
 * reverts. KOSF_ResAnswer also skips the subscriber when the value is unchanged, and it updates
 * its remembered value whenever ResAnswer is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DalbeBex.Controls;

namespace BridaZa.DataGov.KOSF.Elementy;

/// <summary>
/// Логика взаимодействия для KOSF_OneAnswer
/// </summary>
public partial class KOSF_OneAnswer
{
    public static readonly DependencyProperty CanEditResultProperty =
        DependencyProperty.Register(
            "CanEditResult",
            typeof(bool),
            typeof(KOSF_OneAnswer), new PropertyMetadata(false));

    public bool CanEditResult
    {
        get { return (bool)GetValue(CanEditResultProperty); }
        set { SetValue(CanEditResultProperty, value); }
    }
    /// <summary>
    /// The subscriber returns true to accept the new value and false to restore the previous one.
    /// With no subscriber, nothing is remembered and focus does not move.
    /// </summary>
    public event Func<object, bool>? OnValueChangedAcc;
    public string OneAnswer
    {
        get
        {
            // A blank text box, or any text other than "+" or "-", reads as "e".
            return ConverterKOSF_OneAnswer.PublicConverter.ConvertBack(
                popTextBox.Text);
        }
        set
        {
            popTextBox.Text = ConverterKOSF_OneAnswer.PublicConverter.Convert(
                    value);
        }
    }
    /// <summary>
    /// Last accepted value in stored form ("1", "0" or "e"), restored when the subscriber rejects a
    /// change.
    /// </summary>
    private string _oneAnswerPrev;
    public KOSF_OneAnswer()
    {
        InitializeComponent();
        // Must follow InitializeComponent, because the getter reads popTextBox.
        _oneAnswerPrev = OneAnswer;
    }
    private void ValueChanged_ActivationNextControl(UIElement ctrl)
    {
        bool ok = false;
        if (OnValueChangedAcc != null)
        {
            // The subscriber is asked on every edit, even when the value is the same as before.
            if (OnValueChangedAcc(this))
            {
                ok = true;
                _oneAnswerPrev = OneAnswer;
            }
            else
            {
                // The setter converts back to display text; for example, a remembered "0" shows as
                // "-".
                OneAnswer = _oneAnswerPrev;
            }
        }
        if (ok)
        {
            // Posted at Loaded priority so that focus moves only after the current input event has
            // finished processing.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            ), DispatcherPriority.Loaded);
        }
    }
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        popTextBox.PopupIsOpen = false;
        // The button's caption becomes the text; any caption other than "+" or "-" reads as "e".
        popTextBox.Text = (sender as Button).Content.ToString();
        ValueChanged_ActivationNextControl(popTextBox);
    }

    private void popTextBox_KeyUp(object sender, KeyEventArgs e)
    {
        // A read-only box ignores key edits entirely.
        if (popTextBox.IsReadOnly) return;
        // Back and Delete are handled on key release and clear the answer, which then reads as
        // "e".
        bool ch = e.Key == Key.Back || e.Key == Key.Delete;
        if (ch)
        {
            popTextBox.Text = "";
            e.Handled = true;
            popTextBox.PopupIsOpen = false;
            ValueChanged_ActivationNextControl(popTextBox);
        }
    }

    private void popTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (popTextBox.IsReadOnly) return;
        // Tab is left unhandled so normal focus navigation still works.
        if (e.Key == Key.Tab) return;
        bool ch = true;
        switch (e.Key)
        {
            case Key.Add:
            case Key.OemPlus:
                popTextBox.Text = "+";
                break;

            case Key.Subtract:
            case Key.OemMinus:
                popTextBox.Text = "-";
                break;

            case Key.Enter:
            case Key.Space:
                popTextBox.Text = "";
                break;

            default:
                ch = false;
                break;
        }
        // Every other key is marked handled as well, so typed characters never reach the text box.
        e.Handled = true;
        if (!ch) return;
        popTextBox.PopupIsOpen = false;
        ValueChanged_ActivationNextControl(popTextBox);
    }
}




public class ConverterKOSF_OneAnswer : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        switch (value.ToString())
        {
            case "1": return "+";
            case "0": return "-";
            // Any other stored value, for example "e", displays as blank.
            default: return "";
        }
    }
    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        switch (value.ToString())
        {
            case "+": return "1";
            case "-": return "0";
            // "e" marks an empty or unrecognised display value.
            default: return "e";
        }
    }
    public string Convert(string value) =>
        (string)Convert(value, typeof(string), null, null);
    public string ConvertBack(string value) =>
        (string)ConvertBack(value, typeof(string), null, null);
    /// <summary>
    /// Shared instance used by the OneAnswer property.
    /// </summary>
    public static readonly ConverterKOSF_OneAnswer PublicConverter = new();
}

public partial class KOSF_ResAnswer
{

    public static readonly DependencyProperty CanEditResultProperty =
        DependencyProperty.Register(
            "CanEditResult",
            typeof(bool),
            typeof(KOSF_ResAnswer), new PropertyMetadata(false));

    public bool CanEditResult
    {
        get { return (bool)GetValue(CanEditResultProperty); }
        set { SetValue(CanEditResultProperty, value); }
    }

    public event Func<object, bool>? OnValueChangedAcc;
    public string ResAnswer
    {
        get
        {
            return ConverterKOSF_ResAnswer.PublicConverter.ConvertBack(
                popTextBox.Text);
        }
        set
        {
            popTextBox.Text = ConverterKOSF_ResAnswer.PublicConverter.Convert(
                    value);
            // Stores the round-tripped value, so setting "5" shows blank and remembers "e"; a
            // revert also passes through here.
            _resAnswerPrev = ResAnswer;
        }
    }
    /// <summary>
    /// Last accepted value, compared with the current one before the subscriber is asked.
    /// </summary>
    private string _resAnswerPrev;
    public KOSF_ResAnswer()
    {
        InitializeComponent();
        _resAnswerPrev = ResAnswer;
    }
    private void ValueChanged_ActivationNextControl(UIElement ctrl)
    {
        bool ok = false;
        // An unchanged value skips the subscriber and still moves focus.
        if (_resAnswerPrev != ResAnswer)
        {
            if (OnValueChangedAcc != null)
            {
                if (OnValueChangedAcc(this))
                {
                    ok = true;
                    _resAnswerPrev = ResAnswer;
                }
                else
                {
                    // The revert also resets _resAnswerPrev through the setter.
                    ResAnswer = _resAnswerPrev;
                }
            }
        }
        else
        {
            ok = true;
        }
        if (ok)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            ), DispatcherPriority.Loaded);
        }
    }
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        popTextBox.PopupIsOpen = false;
        // The button caption is applied as the new text before the value check.
        popTextBox.Text = (sender as Button).Content.ToString();
        ValueChanged_ActivationNextControl(popTextBox);
    }

    private void popTextBox_KeyUp(object sender, KeyEventArgs e)
    {
        if (popTextBox.IsReadOnly) return;
        // Back and Delete clear the answer on key release, as in KOSF_OneAnswer.
        bool ch = e.Key == Key.Back || e.Key == Key.Delete;
        if (ch)
        {
            popTextBox.Text = "";
            e.Handled = true;
            popTextBox.PopupIsOpen = false;
            ValueChanged_ActivationNextControl(popTextBox);
        }
    }

    private void popTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (popTextBox.IsReadOnly) return;
        // Tab is left unhandled so it can still move focus.
        if (e.Key == Key.Tab) return;
        bool ch = true;
        switch (e.Key)
        {
            case Key.Add:
            case Key.OemPlus:
                popTextBox.Text = "+";
                break;

            case Key.Subtract:
            case Key.OemMinus:
                popTextBox.Text = "-";
                break;

            case Key.Enter:
            case Key.Space:
                popTextBox.Text = "";
                break;

            default:
                ch = false;
                break;
        }
        // Marks all remaining keys handled so free typing is blocked; only +, -, Enter and Space
        // change the value.
        e.Handled = true;
        if (!ch) return;
        popTextBox.PopupIsOpen = false;
        ValueChanged_ActivationNextControl(popTextBox);
    }
}

public class ConverterKOSF_ResAnswer : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        switch (value.ToString())
        {
            case "1": return "+";
            case "0": return "-";
            default: return "";
        }
    }
    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        switch (value.ToString())
        {
            case "+": return "1";
            case "-": return "0";
            // Blank or unknown text maps to "e", matching the OneAnswer converter.
            default: return "e";
        }
    }
    public string Convert(string value) =>
        (string)Convert(value, typeof(string), null, null);
    public string ConvertBack(string value) =>
        (string)ConvertBack(value, typeof(string), null, null);
    /// <summary>
    /// Shared instance used by the ResAnswer property.
    /// </summary>
    public static readonly ConverterKOSF_ResAnswer PublicConverter = new();
}
