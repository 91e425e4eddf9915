/*
 * Represents one row in the document list. The second constructor fills its fields from a database
 * DataRow. Its commands set the parent view model's CurrentSelectDocument to this row and then
 * call the matching parent operation. Whether each command can run is decided from the current
 * user's permissions, the row's hidden flag and which user, if any, owns the document. The setters
 * of hidden and Id_UserProtected raise CanExecuteChanged, so bound buttons re-evaluate when these
 * values change.
 */
using System;
using System.Data;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using BridaZa.Authentication.Principal;
using BridaZa.Stuff.Providers.Users;
using static BridaZa.Stuff.Providers.Users.Functionalities;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// Warstwa obiektów dla view.
    /// </summary>
    public class DocumentElementModelView : BindableBase
    {
        /// <summary>
        /// Receives the selected row and performs every actual operation; it also supplies the
        /// Principal used by CanChangeProtected.
        /// </summary>
        private readonly ListOfDocumentViewModel parentViewModel;

        private string surname;

        private int id;

        public int Id
        {
            get { return id; }
            internal set { SetProperty(ref id, value); }
        }

        /// <summary>
        /// Backed by the documentId field declared further down, not by a field named after the
        /// property.
        /// </summary>
        public string Ordinal_study_number
        {
            get { return documentId; }
            internal set { SetProperty(ref documentId, value); }
        }

        public string Nazwisko
        {
            get { return surname; }
            internal set { SetProperty(ref surname, value); }
        }

        private string firstname;

        public string Imie
        {
            get { return firstname; }
            internal set { SetProperty(ref firstname, value); }
        }

        private string pesel;

        public string PESEL
        {
            get { return pesel; }
            internal set { SetProperty(ref pesel, value); }
        }

        private DateTime? dateBird;

        public DateTime? Data_urodzenia
        {
            get { return dateBird; }
            internal set { SetProperty(ref dateBird, value); }
        }

        private string documentStatus;

        public string Status
        {
            get { return documentStatus; }
            internal set { SetProperty(ref documentStatus, value); }
        }

        private DateTime? documentCreated;

        public DateTime? Data_badania
        {
            get { return documentCreated; }
            internal set { SetProperty(ref documentCreated, value); }
        }

        private string documentType;

        public string Typ_badania
        {
            get { return documentType; }
            internal set { SetProperty(ref documentType, value); }
        }

        private string documentId;
        private bool isHidden;

        /// <summary>
        /// Edit, Delete and Protect depend on hidden, so only they are refreshed here; Preview is
        /// always allowed and Activity checks only a permission. The setter uses ButtonsAction,
        /// which the first constructor creates before any data is assigned.
        /// </summary>
        public bool hidden
        {
            get { return isHidden; }
            internal set
            {
                SetProperty(ref isHidden, value);

                ButtonsAction.EditCommand.RaiseCanExecuteChanged();
                ButtonsAction.DeleteCommand.RaiseCanExecuteChanged();

                ProtectStudyCommand.RaiseCanExecuteChanged(); //Jeżeli nie aktywne wyłącz dostęp do przycisku
                RaisePropertyChanged(nameof(CanChangeProtected));
            }
        }

        private string deleteDescription = null;

        public string PrzyczynaUsuniecia
        {
            get { return deleteDescription; }
            internal set { SetProperty(ref deleteDescription, value); }
        }

        private string closedDescription = null;

        public string PrzyczynaZakonczenia
        {
            get { return closedDescription; }
            internal set { SetProperty(ref closedDescription, value); }
        }

        private int? idUserProtected = null;

        /// <summary>
        /// IsProtected and CanChangeProtected are computed properties, so they need explicit
        /// notifications. RefreshCommand re-checks Edit and Delete, whose owner check reads this
        /// value.
        /// </summary>
        public int? Id_UserProtected
        {
            get { return idUserProtected; }
            internal set
            {
                SetProperty(ref idUserProtected, value);
                RaisePropertyChanged(nameof(IsProtected));
                RaisePropertyChanged(nameof(CanChangeProtected));
                RefreshCommand();
            }
        }

        /// <summary>
        /// Dokument posiada swojego właściciela
        /// </summary>
        public bool IsProtected => Id_UserProtected is int;

        /// <summary>
        /// Czy zalogowany użytkownik może wykonywać aktywności.
        /// </summary>
        public bool CanChangeProtected => !hidden && parentViewModel.Principal.AllowedTo(CanUnprotectOrProtectDocument);

        private DocumentElementCommand buttonsAction;

        public DocumentElementCommand ButtonsAction
        {
            get { return buttonsAction; }
            private set { SetProperty(ref buttonsAction, value); }
        }

        public DelegateCommand ProtectStudyCommand { get; private set; }

        /// <summary>
        /// Every command is created here, before any property is set, because the hidden and
        /// Id_UserProtected setters call RaiseCanExecuteChanged on these objects.
        /// </summary>
        public DocumentElementModelView(ListOfDocumentViewModel parentViewModel)
        {
            this.parentViewModel = parentViewModel;

            ProtectStudyCommand = new DelegateCommand(ProtectStudyCommandExecute, CanProtectStudyCommandExecute);
            // Assigning the field directly, not through the private setter, raises no
            // PropertyChanged during construction.
            buttonsAction = new DocumentElementCommand
            {
                EditCommand = new DelegateCommand(EditStudyCommandExecute, CanEditStudyCommandExecute),
                PreviewCommand = new DelegateCommand(PreviewStudyCommandExecute, CanPreviewStudyCommandExecute),
                DeleteCommand = new DelegateCommand(DeleteStudyCommandExecute, CanDeleteStudyCommandExecute),
                ActivityCommand = new DelegateCommand(ActivityStudyCommandExecute, CanActivityStudyCommandExecute)
            };
        }

        /// <summary>
        /// Przypisanie danych z bazy (DataRow) do pól modelu.
        /// </summary>
        public DocumentElementModelView(ListOfDocumentViewModel parentViewModel, DataRow dr)
            : this(parentViewModel)
        {
            // id and hidden are unboxed directly, so those columns must hold a non-null int and
            // bool or an InvalidCastException is thrown. The other columns use as, which turns
            // DBNull into null.
            Id = (int)dr["id"];
            Ordinal_study_number = dr["ordinal_study_number"] as string;
            hidden = (bool)dr["hidden"];
            Typ_badania = dr["typ_badania"] as string;
            Status = dr["status"] as string;
            Imie = dr["imie"] as string;
            Nazwisko = dr["nazwisko"] as string;
            PESEL = dr["pesel"] as string;
            Data_badania = dr["data_badania"] as DateTime?;
            Data_urodzenia = dr["data_urodzenia"] as DateTime?;
            PrzyczynaUsuniecia = dr["przyczynaUsuniecia"] as string;
            // The owner is assigned last, and its setter calls RefreshCommand, so every command's
            // state reflects the fully loaded row. PrzyczynaZakonczenia is not read from the row
            // and stays null here.
            Id_UserProtected = dr["id_userProtected"] as int?;
        }

        /// <summary>
        /// Jeżeli dokument jest chroniony należy sprawdzić czy należy do danego użytkownika.
        /// </summary>
        private bool CheckDocumentStatus()
        {
            // A hidden document blocks editing and deleting for everyone. A visible document with
            // no owner is open to all users. An owned one is open only to its owner.
            if (!hidden)
            {
                int? id = Id_UserProtected;
                // For example, with Id_UserProtected 7 this is true for the user with Id 7 and
                // false for a user with Id 3. The identity is cast to IUserIdentity, which that
                // type must implement.
                if (id != null) { return id == ((IUserIdentity)Thread.CurrentPrincipal.Identity).Id; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uprawnienia do podglądu dokumentu
        /// </summary>
        private bool CanPreviewStudyCommandExecute() => true;

        /// <summary>
        /// Podgląd dokumentu
        /// </summary>
        private void PreviewStudyCommandExecute()
        {
            // The parent operations take no argument, so setting the selection first is how they
            // know which row to act on. The Edit, Delete, Activity and Protect commands below
            // follow the same order.
            parentViewModel.CurrentSelectDocument = this;
            parentViewModel.OpenDocumentInPreviewMode();
        }

        /// <summary>
        /// Uprawnienia do edycji dokumentu
        /// </summary>
        private bool CanEditStudyCommandExecute() =>
            ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(EditDocument) &&
            CheckDocumentStatus(); //Sprawdzić czy dokument jest chroniony

        /// <summary>
        /// Uprawnienia do usunięcia dokumentu
        /// </summary>
        private bool CanDeleteStudyCommandExecute() =>
            ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(DeleteDocument) &&
            CheckDocumentStatus(); //Sprawdzić czy dokument jest chroniony

        /// <summary>
        /// Uprawnienia do odczytania aktywności dokumentu
        /// </summary>
        private bool CanActivityStudyCommandExecute() =>
             ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(ShowActivityOfDocument);

        /// <summary>
        /// Uprawnienia do przejęcia dokumentu lub opuszczenia dokumentu.
        /// </summary>
        private bool CanProtectStudyCommandExecute() => CanChangeProtected;

        /// <summary>
        /// Edycja dokumentu
        /// </summary>
        private void EditStudyCommandExecute()
        {
            parentViewModel.CurrentSelectDocument = this;
            parentViewModel.OpenDocumentInEditMode();
        }

        /// <summary>
        /// Usunięcie dokumentu
        /// </summary>
        private void DeleteStudyCommandExecute()
        {
            parentViewModel.CurrentSelectDocument = this;
            parentViewModel.DeleteDocument();
        }

        /// <summary>
        /// Wyświetla okno aktywności dokumentu.
        /// </summary>
        private void ActivityStudyCommandExecute()
        {
            parentViewModel.CurrentSelectDocument = this;
            parentViewModel.ShowDocumentActivity();
        }

        /// <summary>
        /// Przejęcie lub opuszczenie dokumetu
        /// </summary>
        private void ProtectStudyCommandExecute()
        {
            parentViewModel.CurrentSelectDocument = this;
            parentViewModel.ProtectUnprotectAction();
        }

        /// <summary>
        /// Odświeża komendy.
        /// </summary>
        internal void RefreshCommand()
        {
            // Re-raises CanExecuteChanged for all five commands, including the ones that the
            // hidden setter skips. This makes every bound button re-query its CanExecute method.
            ProtectStudyCommand.RaiseCanExecuteChanged();
            ButtonsAction.EditCommand.RaiseCanExecuteChanged();
            ButtonsAction.PreviewCommand.RaiseCanExecuteChanged();
            ButtonsAction.DeleteCommand.RaiseCanExecuteChanged();
            ButtonsAction.ActivityCommand.RaiseCanExecuteChanged();
        }
    }
}
