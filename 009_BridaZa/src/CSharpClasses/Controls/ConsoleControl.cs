/*
 * Holds two TextWriter subclasses. ControlWriter sends each written char or string to a WPF
 * TextBox by calling an append through that box's Dispatcher, so the text is added on the box's
 * own thread. MultiTextWriter passes each Write, Flush and Close to every writer it holds, in
 * order, so one output can feed several writers at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace CSharpClasses.Controls
{
    public class ControlWriter : TextWriter
    {
        private TextBox _textbox;
        
        public ControlWriter(TextBox textbox)
        {
            _textbox = textbox;
        }
        public void ClearText()
        {
            // Dispatcher.Invoke runs the clear on the box's thread and returns only after it has
            // finished.
            _textbox.Dispatcher.Invoke(new Action(_textbox.Clear));
        }

        public override void Write(char value)
        {
            _textbox.Dispatcher.Invoke(new Action<string>(_addTextToTextBox), value.ToString());
        }

        public override void Write(string value)
        {
            _textbox.Dispatcher.Invoke(new Action<string>(_addTextToTextBox), value);            
        }

        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.Unicode; }
        }
        private void _addTextToTextBox(string str)
        {
            _textbox.AppendText(str);   
        }
    }
    public class MultiTextWriter : TextWriter
    {
        private IEnumerable<TextWriter> writers;
	    
	    public MultiTextWriter(IEnumerable<TextWriter> writers)
	    {
		    // ToList copies the sequence, so later changes to the caller's collection are not
		    // seen; the params overload keeps the array reference itself.
		    this.writers = writers.ToList();
	    }
	
	    public MultiTextWriter(params TextWriter[] writers)
	    {
		    this.writers = writers;	
	    }
		
	    public override void Write(char value)
	    {
		    foreach (var writer in writers)
			    writer.Write(value);
	    }

        public override void Write(string value)
        {
            foreach (var writer in writers)
                writer.Write(value);
        }
		
	    public override void Flush()
	    {
		    foreach (var writer in writers)
			    writer.Flush();
	    }
		
	    public override void Close()
	    {
		    foreach (var writer in writers)
			    writer.Close();
        }
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.ASCII; }
        }
    }
}
