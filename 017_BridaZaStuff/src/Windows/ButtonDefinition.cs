using System.Windows.Input;

namespace BridaZa.Stuff.Windows
{
    /// <summary>
    /// One button of a <see cref="MessageBox"/>: its label and the command it runs.
    /// </summary>
    public class ButtonDefinition
    {
        public string Text { get; }
        public ICommand Command { get; }

        public ButtonDefinition(string text, ICommand command)
        {
            Text = text;
            Command = command;
        }
    }
}
