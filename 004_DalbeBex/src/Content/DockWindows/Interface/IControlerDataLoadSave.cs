/*
 * Contract for controllers that load data and save it, reporting whether saving is possible and
 * changes exist.
 */
using DalbeBex.Webservice;

namespace DalbeBex.Content.DockWindows.Interface
{
    public interface IControlerDataLoadSave
    {
        void Load();
        bool CanSave { get; }
        bool HasChanges { get; }
        void Save();
    }
}
