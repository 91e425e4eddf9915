/*
 * Describes a document action button by its type, icon name and text, with a command that receives
 * the tree element it acts on.
 */
using Prism.Commands;
using DalbeBex.Common.Interfaces;

namespace BridaZa.Stuff.Services.Documents;

public class DocumentActionButton {
    public DelegateCommand<ITreeDataPinElement> Command { get; }
    public string IconName { get; }
    public string Text { get; }
    public bool IsEnabled { get; set; }
    public DocumentActionButtonType Type { get; }

    public DocumentActionButton(DocumentActionButtonType type, DelegateCommand<ITreeDataPinElement> command, string iconName, string text) {
        // Buttons start disabled; IsEnabled is the only settable property.
        IsEnabled = false;
        Type = type;
        Command = command;
        IconName = iconName;
        Text = text;
    }
}
