/*
 * Model window content: its ModelContentManager, the WPF FrameworkElement to show, long and short
 * titles, and a Refresh method.
 */
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using System.Windows;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    public interface IModel
    {
        ModelContentManager ModelWindowManager { get; }
        FrameworkElement Content { get; }
        void Refresh();

        string Title { get; }        
        string ShortTitle { get; }        
    }
}
