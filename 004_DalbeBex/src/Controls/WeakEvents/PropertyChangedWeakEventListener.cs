/*
 * Subscribes to a source's PropertyChanged through PropertyChangedWeakEventManager in the
 * constructor and forwards each event to PropertyChangedEvent. The source holds no strong
 * reference to the listener.
 */
using DalbeBex.Common;
using System;
using System.ComponentModel;
using System.Windows;

namespace DalbeBex.Controls.WeakEvents
{
  public class PropertyChangedWeakEventListener : IWeakEventListener
  {
    public event PropertyChangedEventHandler PropertyChangedEvent;

    public PropertyChangedWeakEventListener(INotifyPropertyChanged source) => PropertyChangedWeakEventManager.AddListener(source, this);

    bool IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, EventArgs e)
    {
      PropertyChangedEvent?.Invoke(sender, (PropertyChangedEventArgs)e);
      return true;
    }
  }
}
