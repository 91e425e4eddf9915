/*
 * Minimal view contract: a read-write IComponentViewModel, referred to by its full name, and a
 * Show method.
 */
using System.Windows.Threading;
using BridaZa.Launcher;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Services.Session;
using BridaZa.Database.Main;

namespace BridaZa.ElementySystemu.Authorization
{
    public interface IView
    {
        BridaZa.Stuff.Components.IComponentViewModel ViewModel { get; set; }
        void Show();
    }
}
