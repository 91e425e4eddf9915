using System.Windows;

namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// One sheet of the print preview: the page wrapper laid on a white sheet of the page size.
    /// </summary>
    public class PrintPage
    {
        public FrameworkElement Content { get; }
        public Size Size { get; }

        public PrintPage(FrameworkElement content, Size size)
        {
            Content = content;
            Size = size;
        }
    }
}
