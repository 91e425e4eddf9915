/*
 * A TextWriter that appends everything written to it to a TextBox, for example as a target for
 * redirected console output. Each Write runs synchronously through the TextBox's dispatcher, so it
 * can be called from any thread and returns once the text is appended.
 */
using System;
using System.Text;
using System.IO;

using System.Windows.Controls;
using System.Windows;

namespace DalbeBex.Controls
{
    public class ControlWriter : TextWriter
    {
        private TextBox _textbox;


        public ControlWriter( TextBox textbox)
        {
            this._textbox = textbox;
        }

        public void ClearText()
        {
            this._textbox.Dispatcher.Invoke(new Action(_textbox.Clear));
        }

        public override void Write(char value)
        {
            _textbox.Dispatcher.Invoke(new Action<string>(_addTextToTextBox), value.ToString());
        }
        public override void Write(string value)
        {
            _textbox.Dispatcher.Invoke(new Action<string>(_addTextToTextBox), value);
        }
        public override Encoding Encoding
        {
            get { return Encoding.Unicode; }
        }

        private void _addTextToTextBox(string str)
        {
            _textbox.AppendText(str);
        }

    }
}
