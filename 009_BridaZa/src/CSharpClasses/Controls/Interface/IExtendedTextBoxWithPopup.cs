/*
 * Lets an implementing control return a TextBox through ToTextBox, so callers can work with it as
 * a TextBox.
 */
using System.Windows;
using System.Windows.Controls;

using CSharpClasses.Controls.Events;

namespace CSharpClasses.Controls.Interface
{
    internal interface IExtendedTextBoxWithPopup
    {
        TextBox ToTextBox();
    }


}
