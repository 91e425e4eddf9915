/*
 * An interface whose three methods have empty default bodies, so implementers override only the
 * ones they need. The defaults are reachable only through the interface type.
 */
using System.ComponentModel;

namespace DalbeBex.Content.DockWindows.Interface
{
    public interface IControlCommand : IControl, INotifyPropertyChanged
    {
        public void Initialize()
        {
        }

		public void RefreshData()
        {
        }

		public void RefreshContent()
        {
        }
	}
}
