using System.Windows.Controls;

namespace DalbeBex.Element.Controls.Box
{
    /// <summary>
    /// A border around one piece of a paged document that keeps the content height it measured.
    /// </summary>
    public class ControlBox : Border
    {
        public double MeasureHeight { get; protected set; }
    }
}
