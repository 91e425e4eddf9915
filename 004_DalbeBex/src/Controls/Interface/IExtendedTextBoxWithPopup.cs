using System.Windows.Controls;

namespace DalbeBex.Controls.Interface
{
    /// <summary>
    /// A pop-up editor that hands out the text box it edits.
    /// </summary>
    internal interface IExtendedTextBoxWithPopup
    {
        TextBox ToTextBox();
    }
}
