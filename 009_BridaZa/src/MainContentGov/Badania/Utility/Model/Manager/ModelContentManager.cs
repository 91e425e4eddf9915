/*
 * Manages a stack of IModel objects shown in one dock window, where the newest model supplies the
 * visible content. AddModel pushes a model and subscribes to its PropertyChanged. When a model's
 * Content becomes null, that model is popped and Refresh shows the one below it. Each change of
 * CurrentContent rebuilds the top and bottom menu bars from the current model and asks the dock
 * window to redraw. The isRefresh and isActivate flags stop a model's Refresh, which can raise
 * Content changes, from re-entering the manager's own refresh. Activation and deactivation are
 * passed to models in insertion order until one cancels.
 */
using DalbeBex;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.General.Documents;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.MainContentGov.Badania.Utility.Model.Manager
{
    public class ModelContentManager : IDockWindowContent, IDockWindowContentEvent, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Wywołuje zdarzenie zmiany właściwości <see cref="PropertyChanged"/>
        /// </summary>
        /// <param name="propertyName">Nazwa właściwości, która została zmieniona</param>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        public ModelContentManager(IBridaZaWindow mainWindow)
        {
            this.MainWindow = mainWindow;
        }
        /// <summary>
        /// Unsubscribes every model before clearing the list, so models that are dropped no longer
        /// call back into this manager. Setting CurrentContent to null also sets both menu bars to
        /// null.
        /// </summary>
        public void ClearAllModel()
        {
            foreach (var obj in listOfModel)
            {
                INotifyPropertyChanged inpc = obj as INotifyPropertyChanged;
                if (inpc != null)
                {
                    // A newly created delegate still removes the earlier subscription, because
                    // delegates compare equal when their target and method are the same.
                    inpc.PropertyChanged -= new PropertyChangedEventHandler(Prop_PropertyChanged);
                }
            }
            listOfModel.Clear();
            CurrentContent = null;
        }

        public void WaitModel()
        {
            DockWindow?.RefreshContent();
        }

        #region MainWindow {IBridaZaWindow} - aktualne okno
        private BridaZa.Stuff.Services.IBridaZaWindow mainWindow;

        /// <summary>
        /// Aktualne okno manadżera modeli 
        /// </summary>
        public BridaZa.Stuff.Services.IBridaZaWindow MainWindow
        {
            get
            {
                return this.mainWindow;
            }
            private set
            {
                if (object.Equals(this.mainWindow, value))
                {
                    return;
                }
                this.mainWindow = value;
                this.OnPropertyChanged("MainWindow");
            }
        }
        #endregion

        #region DockWindow {DockWindow} - aktualny kontener
        private DalbeBex.Content.DockWindows.DockWindow dockWindow;
        /// <summary>
        /// Aktualny kontener zawierający właściwość <see cref="CurrentContent"/>
        /// </summary>
        public DalbeBex.Content.DockWindows.DockWindow DockWindow
        {
            get
            {
                return this.dockWindow;
            }
            private set
            {
                if (object.Equals(this.dockWindow, value))
                {
                    return;
                }
                this.dockWindow = value;
                this.OnPropertyChanged("DockWindow");
            }
        }
        #endregion

        #region TopMenuBar {MenuBarModelView} - zawiera górne menu
        private MenuBarModelView topMenuBar;
        /// <summary>
        /// Zwraca właściwości górnego menu
        /// </summary>
        public MenuBarModelView TopMenuBar
        {
            get
            {
                return topMenuBar;
            }
            private set
            {
                if (object.Equals(this.topMenuBar, value))
                {
                    return;
                }
                this.topMenuBar = value;
                this.OnPropertyChanged("TopMenuBar");
            }
        }
        #endregion

        #region BottomMenuBar {MenuBarModelView} - zawiera dolne menu
        private MenuBarModelView bottomMenuBar;
        /// <summary>
        /// Zwraca właściwości dolnego menu
        /// </summary>
        public MenuBarModelView BottomMenuBar
        {
            get
            {
                return bottomMenuBar;
            }
            private set
            {
                if (object.Equals(this.bottomMenuBar, value))
                {
                    return;
                }
                this.bottomMenuBar = value;
                this.OnPropertyChanged("BottomMenuBar");
            }
        }
        #endregion
        /// <summary>
        /// Used as a stack: the last item is the current model. Earlier items stay subscribed and
        /// still receive activation events.
        /// </summary>
        private List<IModel> listOfModel = new List<IModel>();

        /// <summary>
        /// Aktualny model
        /// </summary>
        public IModel CurrentModel
        {
            get
            {
                return listOfModel.LastOrDefault();
            }
        }

        /// <summary>
        /// Dodaj nowy model
        /// </summary>
        /// <param name="model"></param>
        public void AddModel(IModel model)
        {
            INotifyPropertyChanged inpc = model as INotifyPropertyChanged;
            if (inpc != null)
                inpc.PropertyChanged += new PropertyChangedEventHandler(Prop_PropertyChanged);
            listOfModel.Add(model);
            // The equality check in CurrentContent means the menus are rebuilt only when the new
            // model brings a different element.
            CurrentContent = model.Content;
        }

        /// <summary>
        /// Set while Refresh runs, so that Content changes raised during the refresh do not start a
        /// nested Refresh.
        /// </summary>
        private bool isRefresh = false;
        private void Prop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Content")
            {
                if (isRefresh) return;
                var model = sender as IModel;
                // A null Content means the model has closed. For example, with [A, B], B going
                // null removes and unsubscribes B, and the Refresh below makes A's content
                // current.
                if (model.Content == null)
                {
                    listOfModel.Remove(model);
                    var inpc = model as INotifyPropertyChanged;
                    if (inpc != null)
                    {
                        inpc.PropertyChanged -= new PropertyChangedEventHandler(Prop_PropertyChanged);
                    }
                    model = listOfModel.LastOrDefault();
                }
                // A non-null Content also ends here. CurrentContent then follows the top model, so
                // a change from a model lower in the stack leaves the display as it is.
                Refresh();
            }
        }

        /// <summary>
        /// Odświerza zawartość manadżera modelu
        /// </summary>
        public void Refresh()
        {            
            isRefresh = true;
            if (CurrentModel != null)
            {
                // During OnContentActivate the top model has already been told to refresh, so
                // refreshing it again here is skipped and only its content is taken.
                if (!isActivate)
                {
                    CurrentModel.Refresh();
                }
                CurrentContent = CurrentModel?.Content;
            }
            // Also covers the case where the list is empty, clearing the content and, through
            // OnCurrentContentChanged, both menus.
            if (CurrentModel == null)
            {
                CurrentContent = null;
            }
            isRefresh = false;
        }

        /// <inheritdoc/>
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // Keeps the dock window so that later content changes and WaitModel can ask it to
            // redraw.
            DockWindow = parentOfContent;
            return CurrentContent;
        }
        /// <inheritdoc/>
        public void CloseContent()
        {
        }
        /// <inheritdoc/>
        public IDockWindowContent OwnerDockWindow
        {
            get
            {
                return null;
            }
        }
        private FrameworkElement currentContent;
        /// <summary>
        /// Zawartość aktualnego modelu
        /// </summary>
        public FrameworkElement CurrentContent { get => currentContent; 
            private set {
                // An unchanged element triggers no menu rebuild, no dock redraw and no change
                // event.
                if (object.Equals(this.currentContent, value))
                {
                    return;
                }
                this.currentContent = value;
                OnCurrentContentChanged();
                this.OnPropertyChanged("CurrentContent"); } }

        /// <summary>
        /// Reads CurrentModel instead of the new content, so a caller must update the model list
        /// before setting CurrentContent.
        /// </summary>
        private void OnCurrentContentChanged()
        {
            #region Menu Create
            // A model without IModelMenu, or a null menu dictionary, leaves the matching bar null.
            if (CurrentModel is IModelMenu)
            {
                if ((CurrentModel as IModelMenu).BottomMenu != null)
                {
                    BottomMenuBar = CreateMenu((CurrentModel as IModelMenu).BottomMenu);
                }
                else
                {
                    BottomMenuBar = null;
                }
                if ((CurrentModel as IModelMenu).TopMenu != null)
                {
                    TopMenuBar = CreateMenu((CurrentModel as IModelMenu).TopMenu);
                }
                else
                {
                    TopMenuBar = null;
                }
            }
            else
            {
                BottomMenuBar = null;
                TopMenuBar = null;
            }
            #endregion
            DockWindow?.RefreshContent();
        }

        private MenuBarModelView CreateMenu(Dictionary<string, ICommand> value)
        {
            var mbm = new MenuBarModelView();
#pragma warning disable CS0612 // Typ lub składowa jest przestarzała
            // Each dictionary key becomes a button caption and its value becomes the button's
            // command. All buttons are placed on the left, in the order the dictionary enumerates
            // them.
            foreach (var item in value)
            {
                mbm.AddItem(new ButtonItem() { Command = item.Value, Text = item.Key }, MenuPositionEnum.Left);
            }
#pragma warning restore CS0612 // Typ lub składowa jest przestarzała
            return mbm;
        }

        private bool isActivate = false;
        /// <summary>
        /// Wywoływana po aktywacji elementu <see cref="CurrentContent"/>
        /// </summary>
        public void OnContentActivate()
        {
            isActivate = true;
            // Models are notified from the oldest to the newest. A model that sets IsCancel stops
            // the notice for every model above it.
            for (int i = 0; i < listOfModel.Count; i++)
            {
                if (listOfModel[i] is IModelEvent)
                {
                    var arg = new ModelEventArg()
                    {
                        IsCancel = false
                    };
                    (listOfModel[i] as IModelEvent).OnContentActivate(arg);
                    if (arg.IsCancel)
                        break;
                }
            }
            // Skipped while a manager refresh is running. isActivate stays true during this call,
            // so the Content change it may cause only updates CurrentContent.
            if (!isRefresh && listOfModel.Count > 0)
            {
                listOfModel.LastOrDefault()?.Refresh();
            }
            isActivate = false;
        }
        /// <summary>
        /// Wywoływana po deaktywacji elementu <see cref="CurrentContent"/>
        /// </summary>
        public void OnContentDeactivate()
        {
            // Goes through the models in the same order as activation and with the same cancel
            // rule, but no refresh follows.
            for (int i = 0; i < listOfModel.Count; i++)
            {
                if (listOfModel[i] is IModelEvent)
                {
                    var arg = new ModelEventArg()
                    {
                        IsCancel = false
                    };
                    (listOfModel[i] as IModelEvent).OnContentDeactivate(arg);
                    if (arg.IsCancel)
                        break;
                }
            }
        }
    }
}
