using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang;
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
	/// Model widoku opartego na ObjectNewStdy - służy do dodawania nowego badania
	/// </summary>
	internal class PatientDataAddNewStudyModelView : BindableBase, IBookmark, IControlCommand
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
		/// Widok do dodawania nowego badania
		/// </summary>
		private IContentView objectNewStudy;

		/// <summary>
		/// Pobiera tytuł widoku
		/// </summary>
		public string Title => TextDict.LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA, "CreateNewStudy");

		/// <summary>
		/// Pobiera opis widoku
		/// </summary>
		public string Description => TextDict.LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA, "CreateNewStudy.Description");

		/// <summary>
		/// Pobiera wartość określającą wszystkie wymagane dane zostały wpisane
		/// </summary>
		public bool IsActive => true;

		/// <summary>
		/// Widok do dodawania nowego badania
		/// </summary>
		public IContentView ObjectNewStudy
		{
			get => objectNewStudy;
			private set
			{
				// Detaching from the old view first keeps a replaced view from still calling into
				// this model.
				if (objectNewStudy is INotifyPropertyChanged data)
				{
					data.PropertyChanged -= ObjectNewStudy_PropertyChanged;
				}
				SetProperty(ref objectNewStudy, value);
				// After the swap only the new view, if it raises PropertyChanged, is listened to.
				if (objectNewStudy is INotifyPropertyChanged data1)
				{
					data1.PropertyChanged += ObjectNewStudy_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Pobiera lub ustawia typ zasobów stylistycznych dla aktualnego dokowalnego okna
		/// </summary>
		public StyleResourcesType CurrentStyleType { get; set; }

		/// <summary>
		/// Inicjalizuje klasę
		/// </summary>
		/// <param name="bridaZaWindow">Serwis</param>
		/// <param name="controler">Kontroler dokowalnego okna</param>
		/// <param name="connection">Połączenie do bazy</param>
		/// <param name="session">Sesja</param>
		/// <param name="userPrincipal">Zmienna przechowująca dane użytkownika</param>
		public PatientDataAddNewStudyModelView(IBridaZaWindow bridaZaWindow, DockWindowPatientCaseControler controler, IConnectionProvider connection, ISessionService session, UserPrincipal userPrincipal)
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
			// Access is checked before the saved-patient test, so a user without the right sees
			// only the access-denied message.
			if (!userPrincipal.AllowedTo(Functionalities.PATIENTS_CREATE_NEW_STUDY))
			{
				controler.Response("AD", new object[] { PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA + "CreateNewStudy.AccessDenied" });
			}
			else
			{
				// An id below zero means the patient has not been saved yet and cannot get a
				// study.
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
			// With no saved patient nothing is requested and ObjectNewStudy stays as it was.
			if (controler.IdPatient >= 0)
			{
				// Same request as the document screen but for the AddNewStudy view; a refresh
				// always builds a fresh view.
				ObjectNewStudy = bridaZaWindow.Request<IContentView>("BridaZa.Patients.AddNewStudy", controler.IdPatient, false);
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
