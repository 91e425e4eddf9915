/*
 * Hosts the dictionaries settings editor as dock-window content inside the settings window. The
 * constructor builds the view model, handing it the event aggregator, the main window, this
 * control and a callback that returns to the settings menu, then subscribes to save-error events
 * and queues the view model's async initialization. The dock window obtains the control through
 * GetDockWindowContent, and the settings host asks CanChange and BeforeChangeContent before
 * switching content.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov.Ustawienia.Dictionaries;
using BridaZa.Stuff.PrismStuff.PayloadBases;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using System.Windows.Media.Effects;
using Prism.Events;
using System.ComponentModel;
using KDictionaries.Services;
using KDictionaries.ViewModels;
using Unity;

namespace BridaZa.MainContentGov.Ustawienia.Dictionaries
{
    /// <summary>
    /// Logika interakcji dla klasy DictionariesDockWinContent.xaml
    /// </summary>
    public partial class DictionariesDockWinContent : UserControl, IDockWindowContentSetting, INotifyPropertyChanged, IShowQuestionService
    {
        MainWindow _mainWindow;

        #region DockWindow

        private DockWindow _dockWindow = null;
        /// <summary>
        /// Set only from GetDockWindowContent; PropertyChanged fires only when a different window
        /// is assigned.
        /// </summary>
        public DockWindow DockWindow
        {
            get { return _dockWindow; }
            private set { if (!Equals(_dockWindow, value)) { _dockWindow = value; OnPropertyChanged(); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion DockWindow

        #region IDockWindowContent

        IDockWindowContent IDockWindowContent.OwnerDockWindow { get { return null; } }

        public DalbeBex.Content.DockWindows.MenuBar.MenuBarModelView TopMenuBar { get { return null; } }

        public DalbeBex.Content.DockWindows.MenuBar.MenuBarModelView BottomMenuBar { get { return VM.BottomMenu; } }

        IDockWindowContentSetting IDockWindowContentSetting.Parent
        {
            get { return _mainContent; }
        }

        public string Title { get { return "Słowniki"; } }

        public string ShortTitle { get { return Title; } }

        /// <summary>
        /// Nothing is released on close; the error-event subscription stays in place.
        /// </summary>
        void IDockWindowContent.CloseContent()
        {
        }

        UIElement IDockWindowContent.GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }

        /// <summary>
        /// The cast relies on DataContext still holding the view model created in the constructor;
        /// another type throws InvalidCastException, and null makes every VM member access fail.
        /// </summary>
        private DictionariesDockWinContentVM VM { get { return (DictionariesDockWinContentVM)DataContext; } }

        #endregion IDockWindowContent

        UstawieniaDockWindow _mainContent;

        public DictionariesDockWinContent(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            IEventAggregator eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
            // The lambda reads _mainContent only when invoked, so assigning the field after the
            // view model is built works as long as the view model does not call it during
            // construction.
            Action showWorkListMenu = new(() => { _mainContent.BtBackMenu.Execute(null); });

            DataContext = new DictionariesDockWinContentVM(eventAggregator,
                mainWindow,
                this,
                showWorkListMenu);
            _mainWindow = mainWindow;
            _mainContent = mainContent;
            // Save errors of the editor are shown here.
            eventAggregator.GetEvent<DictionariesErrorEvent>().Subscribe(ShowErrorPopup, ThreadOption.PublisherThread);
            InitializeComponent();

            // BeginInvoke queues InitializeAsync to run after the constructor and
            // InitializeComponent finish; the dispatcher does not await the returned Task.
            this.Dispatcher.BeginInvoke(new Func<Task>(VM.InitializeAsync));
        }

        private void ShowErrorPopup(ExceptionPayload p)
        {
            // The readable message comes first, then a blank line, then the exception's own
            // message.
            MessageBox.Show($"{p.HumanErrorMessage}\n\n{p.Exception.Message}",
                "Edycja słowników",
                MessageBoxButton.OK,
                MessageBoxImage.Error
                );
        }

        /// <summary>
        /// The control passes itself to the view model, which can use this method to ask the user
        /// questions.
        /// </summary>
        public MessageBoxResult ShowQuestion(string questionText, string caption, MessageBoxButton button)
        {
            return System.Windows.MessageBox.Show
                (questionText, caption, button);
        }

        #region IDockWindowContentSetting
        void IDockWindowContentSetting.BeforeChangeContent()
        {
            VM.IDockWindowContentSetting_BeforeChangeContent();
        }

        bool IDockWindowContentSetting.CanChange
        {
            // Returns the negation of the edit view model's HasChanges result. When there is no edit view model
            // yet, it is true.
            get => !(VM.DictionariesEditVM?.HasChanges() ?? false);
        }
        #endregion IDockWindowContentSetting

    }
}
