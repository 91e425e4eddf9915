/*
 * Types a clicked button's text into the focused extended text box and keeps the host control
 * disabled while focus is anywhere else. Each host builds one PhoneSingsExtension. On the host's
 * Loaded, the extension subscribes to the window's preview focus event so that every focus change
 * re-evaluates IsEnabled, and on Unloaded it unsubscribes. Button clicks are forwarded to the
 * extension, which replaces the current selection at the caret.
 */
using DalbeBex.Controls;
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.ElementySystemu.Pomocnik.Template.Specyfic;

public partial class PhoneSingsAS : UserControl
{
    private PhoneSingsExtension phoneSingsExtension;

    public PhoneSingsAS()
    {
        InitializeComponent();
        phoneSingsExtension = new PhoneSingsExtension(this);
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        phoneSingsExtension?.Button_Click(sender, e);
    }
}

internal class PhoneSingsExtension
{
    private FrameworkElement Element;

    /// <summary>
    /// Remembered so that the handler can later be removed from the same window it was added to.
    /// </summary>
    private Window mainWindow;

    public PhoneSingsExtension(FrameworkElement element)
    {
        Element = element;
        element.Loaded += Element_Loaded;
        element.Unloaded += Element_Unloaded;
    }

    private void Element_Loaded(object sender, RoutedEventArgs e)
    {
        if (mainWindow != null)
        {
            // A second Loaded without an Unloaded in between would otherwise leave the old
            // window's handler attached and double the focus callbacks.
            Element_Unloaded(sender, e);
        }

        mainWindow = Window.GetWindow(Element);

        mainWindow?.AddHandler(Keyboard.PreviewGotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnPreviewGotKeyboardFocus));
        // Evaluates the focus that already exists at load, because the preview event only fires on
        // later changes.
        SetEnableElement(Keyboard.FocusedElement);
    }

    private void Element_Unloaded(object sender, RoutedEventArgs e)
    {
        if (mainWindow != null)
        {
            mainWindow.RemoveHandler(Keyboard.PreviewGotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnPreviewGotKeyboardFocus));
        }
    }

    private void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (Element != null)
        {
            SetEnableElement(e.NewFocus);
        }
    }

    private void SetEnableElement(IInputElement obj)
    {
        if (obj is ExtendedTextBox extendedTextBox && obj is not ExtendedTextBoxWithPopup)
        {
            // Enabled only for a writable box without PatternText; popup variants fall to the else
            // branch and are disabled.
            Element.IsEnabled = !extendedTextBox.IsReadOnly && extendedTextBox.PatternText == null;
        }
        else
        {
            Element.IsEnabled = false;
        }
    }

    public void Button_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not Button button || button.Content is not TextBlock textBlock)
        {
            return;
        }

        IInputElement focusedElement = Keyboard.FocusedElement;
        if (focusedElement is ExtendedTextBox extendedTextBox)
        {
            if (extendedTextBox.PatternText != null)
            {
                SystemSounds.Beep.Play();
                return;
            }

            int selectionStart = extendedTextBox.SelectionStart;
            extendedTextBox.SelectedText = textBlock.Text;
            // If replacing the selection left the caret where it was, it is moved past the
            // inserted text: a start of 3 with a 2-character text gives 5.
            if (extendedTextBox.SelectionStart == selectionStart)
            {
                extendedTextBox.SelectionStart = selectionStart + textBlock.Text.Length;
            }

            extendedTextBox.SelectionLength = 0;
            return;
        }

        if (focusedElement is RichTextBox)
        {
            throw new Exception("Not Implemented");
        }

        // With focus outside any extended text box, there is nowhere for the text to go.
        Element.IsEnabled = false;
    }
}
