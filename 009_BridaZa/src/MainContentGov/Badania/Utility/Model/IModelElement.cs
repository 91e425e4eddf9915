/*
 * Refreshable element that supplies WPF content and raises a NameEventHandler event.
 */
using DalbeBex.Common;
using System.Windows;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    public interface IModelElement
    {
        void Refresh();

        event NameEventHandler NameEventHandler;
        FrameworkElement Content { get; }       
    }
}
