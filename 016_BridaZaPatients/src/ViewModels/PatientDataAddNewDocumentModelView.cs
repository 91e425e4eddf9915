using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Authentication.Principal;
using BridaZa.Patients.Controllers;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using Prism.Mvvm;
using System.ComponentModel;

namespace BridaZa.Patients.ViewModels
{
	/// <summary>
	/// Model widoku opartego na ObjectNewStdy - służy do dodawania innych niż badania dokumentów do pacjenta
	/// </summary>
	public class PatientDataAddNewDocumentModelView : BindableBase, IBookmark, IControlCommand
	{
		/// <summary>
		/// Serwis
		/// </summary>
		private readonly IBridaZaWindow bridaZaWindow;

		/// <summary>
		/// Kontroler dokowalnego okna
		/// </summary>
		private readonly DockWindowPatientCaseControler controler;

		/// <summary>
		/// Połączenie do bazy
		/// </summary>
		private readonly IConnectionProvider connection;

		/// <summary>
		/// Sesja
		/// </summary>
		private readonly ISessionService session;

		/// <summary>
		/// Zmienna przechowująca dane użytkownika
		/// </summary>
		private readonly UserPrincipal userPrincipal;

		/// <summary>
		/// Widok do dodawania nowego dokumentu
		/// </summary>
		private IContentView objectNewStudy;

		/// <summary>
		/// Pobiera tytuł widoku
		/// </summary>
		public string Title => "Dodaj dokument";

		/// <summary>
		/// Pobiera opis widoku
		/// </summary>
		public string Description => "Dodawanie dokumentów, które nie są bezpośrednio związane z badaniami.";

		/// <summary>
		/// Pobiera wartość określającą wszystkie wymagane dane zostały wpisane
		/// </summary>
		public bool IsActive => true;

		/// <summary>
		/// Widok do dodawania nowego dokumentu
		/// </summary>
		public IContentView ObjectNewStudy
		{
			get => objectNewStudy;
			// The old view is unsubscribed before replacement so a discarded view keeps no handler
			// pointing back at this model.
			private set
			{
				if (objectNewStudy is INotifyPropertyChanged data)
				{
					data.PropertyChanged -= ObjectNewStudy_PropertyChanged;
				}
				// SetProperty raises the change only when the reference differs, so binding sees a
				// new view once per real change.
				SetProperty(ref objectNewStudy, value);
				// Only a view that implements INotifyPropertyChanged is subscribed; other views
				// are held without notification.
				if (objectNewStudy is INotifyPropertyChanged data1)
				{
					data1.PropertyChanged += ObjectNewStudy_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Inicjalizuje klasę
		/// </summary>
		/// <param name="bridaZaWindow">Serwis</param>
		/// <param name="controler">Kontroler dokowalnego okna</param>
		/// <param name="connection">Połączenie do bazy</param>
		/// <param name="session">Sesja</param>
		/// <param name="userPrincipal">Zmienna przechowująca dane użytkownika</param>
		public PatientDataAddNewDocumentModelView(IBridaZaWindow bridaZaWindow, DockWindowPatientCaseControler controler, IConnectionProvider connection, ISessionService session, UserPrincipal userPrincipal)
		{
			this.bridaZaWindow = bridaZaWindow;
			this.controler = controler;
			this.connection = connection;
			this.session = session;
			this.userPrincipal = userPrincipal;
		}

		/// <summary>
		/// Inicjalizuje widok
		/// </summary>
		public void Initialize()
		{
		}

		/// <summary>
		/// Odświeża dane widoku
		/// </summary>
		public void RefreshData()
		{
			// The permission checked is the same one used for new studies, so document access
			// follows study access.
			if (!userPrincipal.AllowedTo(Functionalities.PATIENTS_CREATE_NEW_STUDY))
			{
				controler.Response("AD", new object[] { PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA + "CreateNewStudy.AccessDenied" });
			}
			else
			{
				// A negative id marks a patient not yet saved; documents need a stored patient, so
				// the user is told to save first.
				if (controler.IdPatient < 0)
				{
					controler.Response("AD", new object[] { PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA + "CreateNewStudy.NeedSavePatient" });
				}
			}
		}

		/// <summary>
		/// Odświeża własność ObjectNewStudy
		/// </summary>
		public void RefreshContent()
		{
			// The content view is requested only for a stored patient, so an unsaved one keeps the
			// previous view, or null.
			if (controler.IdPatient >= 0)
			{
				// The final false is passed to the AddNewDocument request as given; the patient id
				// identifies the owner of the document.
				ObjectNewStudy = bridaZaWindow.Request<IContentView>("BridaZa.Patients.AddNewDocument", controler.IdPatient, false);
			}
		}

		/// <summary>
		/// Zdarzenie wywoływane po wystąpieniu zmiany wartości własności w klasie
		/// </summary>
		/// <param name="sender">Obiekt, który zmienił własność</param>
		/// <param name="e">Argumenty dla zdarzenia PropertyChanged</param>
		private void ObjectNewStudy_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}
}
