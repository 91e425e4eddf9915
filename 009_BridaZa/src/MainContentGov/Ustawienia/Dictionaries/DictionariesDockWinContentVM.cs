/*
 * View model for the dictionaries settings page. InitializeAsync checks the edit permission, tries
 * to take the session lock on document 1/"dictionari", loads the dictionaries over a database
 * connection and sets CurrentContent to the editor, a lock message or an error. CanSave also marks
 * the lock as held: UnlockSessionIfLocked releases it only while CanSave is true, and the save
 * command's enabled state follows it. InitializeAsync must run before saving or going back, since
 * both use DictionariesEditVM.
 */
using DalbeBex;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.Authentication.Principal;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;
using BridaZa.Stuff.Providers.Users;
using KDictionaries.Services;
using KDictionaries.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BridaZa.MainContentGov.Ustawienia.Dictionaries;

public class DictionariesDockWinContentVM : BindableBase
{
    #region FIELDS

    private ISessionService _session;
    private IBridaZaWindow _bridaZaWindow;
    private IEventAggregator _eventAggregator;
    private IShowQuestionService _showQuestionService;

    private bool _canSave;
    private MenuBarModelView _bottomMenu;
    private DelegateCommand _saveCommand;
    private DelegateCommand _backCommand;
    private Action _viewBackAction;
    private KDictionariesEditViewModel _dictionariesEditVM;
    private object _currentContent;

    #endregion

    #region PROPERTIES
    public KDictionariesEditViewModel DictionariesEditVM { get => _dictionariesEditVM; set { if (Equals(_dictionariesEditVM, value)) return; _dictionariesEditVM = value; this.OnPropertyChanged(); } }
    public DelegateCommand SaveCommand { get => _saveCommand; }
    public DelegateCommand BackCommand { get => _backCommand; }
    public object CurrentContent { get => _currentContent; set { if (Equals(_currentContent, value)) return; _currentContent = value; this.OnPropertyChanged(); } }
    public bool CanSave
    {
        get => _canSave;
        set
        {
            if (_canSave == value)
                return;

            SetProperty(ref _canSave, value);
        }
    }

    public MenuBarModelView BottomMenu
    {
        get
        {
            if (_bottomMenu is null)
            {
                _bottomMenu = new MenuBarModelView();
                _bottomMenu.AddItem(new ButtonItem() { Text = "ZAPISZ", Command = SaveCommand }, MenuPositionEnum.Left);
                _bottomMenu.AddItem(new ButtonItem() { Text = "WRÓĆ", Command = BackCommand }, MenuPositionEnum.Left);
            }
            return _bottomMenu;
        }
    }

    #endregion

    #region CONSTRUCTORS

    public DictionariesDockWinContentVM(IEventAggregator ea, IBridaZaWindow bridazaWindow, IShowQuestionService showQuestionService, Action viewBackAction)
    {
        _eventAggregator = ea;

        _session = bridazaWindow.Session;
        _bridaZaWindow = bridazaWindow;
        _showQuestionService = showQuestionService;
        _viewBackAction = viewBackAction;

        // ObservesCanExecute re-evaluates the save command whenever CanSave raises
        // PropertyChanged.
        _saveCommand = new DelegateCommand(SaveExecute).ObservesCanExecute(() => CanSave);
        _backCommand = new DelegateCommand(BackExecute);

        // The view model itself is the content shown until loading finishes or fails.
        CurrentContent = this;
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Returns true for Free, Blocked or BlockedByOwner, null when another user holds the
    /// dictionaries (after switching to a locked message), and false for any other status.
    /// </summary>
    private bool? LockSession()
    {
        var r = _session.CheckDocumentAndBlockIt(1L, "dictionari", false);

        switch (r.Status)
        {
            case SessionDataStatusEnum.Free:
            case SessionDataStatusEnum.Blocked:
            case SessionDataStatusEnum.BlockedByOwner:
                return true;

            case SessionDataStatusEnum.OpenedByAnotherPerson:
                CurrentContent = new EditionLockedContent { Message = "Edycja jest zablokowana, ponieważ słowniki są już modyfikowane przez " + r.UserName };
                return null;

            default:
                return false;
        }
    }

    private void UnlockSessionIfLocked()
    {
        if (CanSave)
            _session.UnBlockStudy(1L, "dictionari");
    }

    public async Task InitializeAsync()
    {
        // The cast throws unless the current principal is a UserPrincipal.
        if (((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.EditDictionaries))
        {
            var lockResult = LockSession();

            if (lockResult == true)
                CanSave = true;
            else if (lockResult == false)
                CanSave = false;
            else
            {
                CanSave = false;
                // Returning here skips creating DictionariesEditVM, so the locked message stays as
                // the content.
                return; //Mechanizm zabezpieczenia edycji słowników do przetwarzania jednorazowego 
            }
        }
        else
            CanSave = false;
        Dictionary<string, string> modules = new();

        // Module codes can repeat; for a repeated code only the first name is kept.
        foreach (var m in _bridaZaWindow.ModuleManager.Modules)
            if (!modules.ContainsKey(m.Code))
                modules.Add(m.Code, m.Name);

        DictionariesEditVM = new KDictionariesEditViewModel(modules, _eventAggregator);
        // Users without the lock or the permission get a read-only editor.
        DictionariesEditVM.IsReadOnly = !CanSave;

        try
        {
            // The connection is disposed right after reloading; CurrentContent switches to the
            // editor only if the reload succeeds.
            using (var connection = GlobalConfig.Current.DatabaseFacade.DatabaseUseFactory.Use())
            {
                await DictionariesEditVM.ReloadAsync(connection);
            }
            CurrentContent = DictionariesEditVM;
        }
        catch (Exception ex)
        {
            CurrentContent = new LoadingErrorContent { Message = ex.Message };
            // Unlocking must come before CanSave is cleared, because UnlockSessionIfLocked
            // releases the lock only while CanSave is true.
            UnlockSessionIfLocked();
            CanSave = false;
        }
    }

    private void SaveExecute()
    {
        // Each save opens its own connection and disposes it when the save returns.
        using (var connection = GlobalConfig.Current.DatabaseFacade.DatabaseUseFactory.Use())
        {
            DictionariesEditVM.Save(connection);
        }
    }

    private void BackExecute()
    {
        // Read-only editors and editors without changes go back at once; otherwise the user must
        // answer Yes, or the page stays open.
        if (CanSave && DictionariesEditVM.HasChanges() && AskAboutDiscardChanges() == false)
            return;

        _viewBackAction();
    }

    public void IDockWindowContentSetting_BeforeChangeContent()
    {
        // Releases the dictionaries lock when this content is about to be replaced, so other users
        // can edit.
        UnlockSessionIfLocked();
    }

    private bool AskAboutDiscardChanges()
    {
        MessageBoxResult? msg = _showQuestionService.ShowQuestion("Czy chcesz porzucić bez zapisywania dane wprowadzone i przejść do strony głównej ustawień?", "Ustawienia", MessageBoxButton.YesNo);

        // A closed dialog (null) or No both count as not discarding.
        return (msg == MessageBoxResult.Yes);
    }

    #endregion

    #region INNER CLASSES


    /// <summary>
    /// Assigned to CurrentContent when loading fails, carrying the exception message.
    /// </summary>
    public class LoadingErrorContent
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Assigned to CurrentContent when another user holds the lock; the message names that user.
    /// </summary>
    public class EditionLockedContent
    {
        public string Message { get; set; }
    }

    #endregion
}
