/*
 * Weak event manager for INotifyModelChanged.ModelChanged. It lets listeners subscribe through
 * static AddListener and RemoveListener without the source holding them strongly. The base class
 * calls StartListening when a source gains its first listener and StopListening when it loses its
 * last.
 */
using System.Windows;

using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;

namespace DalbeBex.Controls.WeakEvents
{
  public class ModelChangedWeakEventManager : WeakEventManager
  {
    /// <summary>
    /// Created on first use and registered with SetCurrentManager, so later lookups reuse the same
    /// instance.
    /// </summary>
    private static ModelChangedWeakEventManager CurrentManager
    {
      get
      {
        ModelChangedWeakEventManager currentManager = (ModelChangedWeakEventManager)GetCurrentManager(typeof(ModelChangedWeakEventManager));
        if (currentManager == null)
        {
          currentManager = new ModelChangedWeakEventManager();
          SetCurrentManager(typeof(ModelChangedWeakEventManager), currentManager);
        }
        return currentManager;
      }
    }

    protected override void StartListening(object source)
    {
      ((INotifyModelChanged)source).ModelChanged += new ModelChangedEventHandler(this.DeliverEvent);
    }

    /// <summary>
    /// Unsubscribing with a new delegate works because delegates with the same target and method
    /// compare equal.
    /// </summary>
    protected override void StopListening(object source)
    {
      ((INotifyModelChanged)source).ModelChanged -= new ModelChangedEventHandler(this.DeliverEvent);
    }

    public static void AddListener(INotifyModelChanged source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(INotifyModelChanged source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(source, listener);
    }
  }
}
