/*
 * Receives ModelChanged events from a model through ModelChangedWeakEventManager, so the model
 * keeps no strong reference to this listener. It forwards each event to ModelChangedHandler. It
 * registers in the constructor. Dispose clears the handlers and unregisters, and needs the same
 * model that was passed in.
 */
using System;
using System.Windows;

using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;

namespace DalbeBex.Controls.WeakEvents
{
  public class ModelChangedWeakEventListener : IWeakEventListener
  {
    public event ModelChangedEventHandler ModelChangedHandler;

    public ModelChangedWeakEventListener(INotifyModelChanged model, ModelChangedEventHandler modelChangedHandler = null)
    {
      if (modelChangedHandler != null)
        ModelChangedHandler += modelChangedHandler;
      ModelChangedWeakEventManager.AddListener(model, this);
    }

    bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
      // The cast assumes the manager delivers ModelChangedEventArgs. Returning true tells the
      // manager the event was handled.
      ModelChangedHandler?.Invoke(sender, (ModelChangedEventArgs)e);
      return true;
    }

    public void Dispose(INotifyModelChanged model)
    {
      ModelChangedHandler = null;
      if (model != null)
        ModelChangedWeakEventManager.RemoveListener(model, this);
    }
  }
}
