/*
 * Weak event manager for INotifyPropertyChanged.PropertyChanged. It is built the same way as the
 * ModelChanged manager: the base class calls StartListening and StopListening as a source gains
 * its first listener or loses its last.
 */
using System.ComponentModel;
using System.Windows;

namespace DalbeBex.Controls.WeakEvents
{
  public class PropertyChangedWeakEventManager : WeakEventManager
  {
    /// <summary>
    /// Created on first use and registered with SetCurrentManager, so later calls share the same
    /// instance.
    /// </summary>
    private static PropertyChangedWeakEventManager CurrentManager
    {
      get
      {
        PropertyChangedWeakEventManager currentManager = (PropertyChangedWeakEventManager)GetCurrentManager(typeof(PropertyChangedWeakEventManager));
        if (currentManager == null)
        {
          currentManager = new PropertyChangedWeakEventManager();
          SetCurrentManager(typeof(PropertyChangedWeakEventManager), currentManager);
        }
        return currentManager;
      }
    }

    protected override void StartListening(object source)
    {
      ((INotifyPropertyChanged)source).PropertyChanged += new PropertyChangedEventHandler(this.DeliverEvent);
    }

    /// <summary>
    /// Removing a freshly created delegate works because delegates with the same target and method
    /// compare equal.
    /// </summary>
    protected override void StopListening(object source)
    {
      ((INotifyPropertyChanged)source).PropertyChanged -= new PropertyChangedEventHandler(this.DeliverEvent);
    }

    public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(source, listener);
    }
  }
}
