/*
 * Applies the same weak-event pattern to INotifyPropertyChanged. Constructing a listener registers
 * it for the source, and each PropertyChanged raised there reaches PropertyChangedEvent through
 * the manager, if that field is set. The listener has no removal method of its own; RemoveListener
 * on the manager detaches it.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace CSharpClasses.Controls.WeakEvents
{
   public class PropertyChangedWeakEventListener : IWeakEventListener
   {
      /// <summary>
      /// Assign this after construction. Events that arrive while it is null are acknowledged and
      /// dropped.
      /// </summary>
      public PropertyChangedEventHandler PropertyChangedEvent;

      public PropertyChangedWeakEventListener(INotifyPropertyChanged source)
      {
         // The manager holds the listener weakly, so it stops receiving events once nothing else
         // references it.
         PropertyChangedWeakEventManager.AddListener(source, this);
      }

      bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         if (PropertyChangedEvent!=null)
            PropertyChangedEvent(sender, (PropertyChangedEventArgs) e);
         return true;
      }
   }


   public class PropertyChangedWeakEventManager : WeakEventManager
   {
      #region CurrentManager

      private static PropertyChangedWeakEventManager CurrentManager
      {
         get
         {
            PropertyChangedWeakEventManager manager = (PropertyChangedWeakEventManager)WeakEventManager.GetCurrentManager(typeof(PropertyChangedWeakEventManager));
            if (manager == null)
            {
               manager = new PropertyChangedWeakEventManager();
               WeakEventManager.SetCurrentManager(typeof(PropertyChangedWeakEventManager), manager);
            }
            return manager;
         }
      }

      #endregion


      /// <summary>
      /// Runs once per source, when its first listener is added. StopListening undoes it when the
      /// last listener is removed.
      /// </summary>
      protected override void StartListening(object source)
      {
         var toBind = (INotifyPropertyChanged)source;
         toBind.PropertyChanged += new PropertyChangedEventHandler(this.DeliverEvent);
      }

      protected override void StopListening(object source)
      {
         var toBind = (INotifyPropertyChanged)source;
         toBind.PropertyChanged -= new PropertyChangedEventHandler(this.DeliverEvent);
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
