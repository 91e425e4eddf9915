/*
 * Lets a listener receive ModelChanged notifications from an INotifyModelChanged source without
 * the source's event keeping the listener alive. The listener registers itself with the shared
 * manager when it is constructed. When the source raises ModelChanged, the manager's DeliverEvent
 * passes it to ReceiveWeakEvent, which calls ModelChangedHandler. Dispose clears the handler and
 * unregisters the listener.
 */
using System;
using System.Windows;
using CSharpClasses.Controls.Events;
using DalbeBex.Controls.Events;

namespace CSharpClasses.Controls.WeakEvents
{
   internal class ModelChangedWeakEventListener : IWeakEventListener
   {
      public ModelChangedEventHandler ModelChangedHandler;
      
      public ModelChangedWeakEventListener(INotifyModelChanged model, ModelChangedEventHandler modelChangedHandler = null)
      {
         if (modelChangedHandler != null)
            this.ModelChangedHandler += modelChangedHandler;
         // The manager holds listeners weakly, so the caller must keep a reference to this object
         // for events to keep arriving.
         ModelChangedWeakEventManager.AddListener(model, this);
      }

      bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         // The cast throws if the arguments are not ModelChangedEventArgs. Returning true tells
         // the manager the event was handled.
         if (ModelChangedHandler != null)
            ModelChangedHandler(sender, (ModelChangedEventArgs) e);
         return true;
      }

      public void Dispose(INotifyModelChanged model)
      {
         this.ModelChangedHandler = null;
         if (model != null)
            ModelChangedWeakEventManager.RemoveListener(model, this);
      }
   }


   public class ModelChangedWeakEventManager:WeakEventManager
   {
      #region CurrentManager

      /// <summary>
      /// GetCurrentManager keeps one manager per dispatcher, so one is created and registered the
      /// first time a thread asks for it.
      /// </summary>
      private static ModelChangedWeakEventManager CurrentManager
      {
         get
         {
            ModelChangedWeakEventManager  manager = (ModelChangedWeakEventManager) WeakEventManager.GetCurrentManager(typeof (ModelChangedWeakEventManager));
            if (manager == null)
            {
               manager = new ModelChangedWeakEventManager();
               WeakEventManager.SetCurrentManager(typeof (ModelChangedWeakEventManager), manager);
            }
            return manager;
         }
      }

      #endregion


      /// <summary>
      /// WPF calls this when the first listener attaches to a source, and calls StopListening when
      /// the last one leaves. Removing a newly created delegate works because delegates compare
      /// equal by target and method.
      /// </summary>
      protected override void StartListening(object source)
      {
         var toBind = (INotifyModelChanged)source;
         toBind.ModelChanged += new ModelChangedEventHandler(this.DeliverEvent);
      }

      protected override void StopListening(object source)
      {
         var toBind = (INotifyModelChanged)source;
         toBind.ModelChanged -= new ModelChangedEventHandler(this.DeliverEvent);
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
