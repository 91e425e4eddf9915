/*
 * Badanie content that is also a content view, returning its WPF view control and its style
 * resources.
 */
using System.Windows;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IBadanieContent : IBadanieContentModelView, IContentView
    {
        FrameworkElement GetViewControl();
        StyleResources StyleDefinition { get; }
    }
}
