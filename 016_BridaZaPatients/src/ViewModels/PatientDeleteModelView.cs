using System;
using System.Diagnostics;
using System.Windows.Input;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang;
using Prism.Commands;

using BridaZa.Stuff.Services.Primitive;
using DalbeBex.Diagnostic;
using BridaZa.Patients.Resource.Language;
using BridaZa.Database;
using BridaZa.Patients.Controllers;

namespace BridaZa.Patients.ViewModels
{
	/// <summary>
	/// Model widoku do usuwania pacjenta
	/// </summary>
	public class PatientDeleteModelView : ValidationBindableBase, IControlContent
	{
		/// <summary>
		/// Kontroler dokowalnego okna
		/// </summary>
		private readonly Controllers.Interface.IDockWindowPatientControler dockWindowControler;

		/// <summary>
		/// Zmienna przechowująca powód usunięcia pacjenta
		/// </summary>
		private string reason;

		/// <summary>
		/// Zmmienna przechowująca komunikat informujący o potwierdzeniu usunięcia pacjenta
		/// </summary>
		private string info;

		/// <summary>
		/// Zmienna przechowująca polecenie do usunięcia pacjenta
		/// </summary>
		private ICommand deleteCommand;

		/// <summary>
		/// Pobiera menu paska górnego dokowalnego okna
		/// </summary>
		public MenuBarModelView TopMenuBar { get; } = null;

		/// <summary>
		/// Pobiera tekst tytułu dla widoku
		/// </summary>
		public string Title => TextDict.GetText(PrefixResources.LANGUAGE_PREFIX + "Title");

		/// <summary>
		/// Pobiera lub ustawia komunikat informujący o potwierdzeniu usunięcia pacjenta
		/// </summary>
		public string Info
		{
			get
			{
				return info;
			}
			set
			{
				SetProperty(ref info, value);
			}
		}

		/// <summary>
		/// Pobiera lub ustawia powód usunięcia pacjenta
		/// </summary>
		public string ReasonForDelete
		{
			get
			{
				return reason;
			}
			set
			{
				SetProperty(ref reason, value);
			}
		}

		/// <summary> 
		/// Pobiera lub ustawia polecenie do usunięcia pacjenta
		/// </summary>
		public ICommand DeleteCommand
		{
			get
			{
				return deleteCommand;
			}
			set
			{
				SetProperty(ref deleteCommand, value);
			}
		}

		/// <summary>
		/// Exposed only through the interface so the dock window reaches the controller without
		/// widening the public surface.
		/// </summary>
		IDockWindowController IControlContent.Controller => dockWindowControler;

		/// <summary>
		/// Pobiera menu paska dolnego dokowalnego okna
		/// </summary>
		public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView();

		/// <summary>
		/// Inicjalizuje klasę
		/// </summary>
		/// <param name="dockWindowControler">Kontroler dokowalnego okna</param>
		public PatientDeleteModelView(Controllers.Interface.IDockWindowPatientControler dockWindowControler)
		{
			this.dockWindowControler = dockWindowControler;

			// The reason is required; until it is filled HasErrors stays true and the delete
			// command is disabled.
			ValidatorHelper.AddRuleRequistNotEmpty<string>(
					Validator, () => ReasonForDelete, PrefixResources.LANGUAGE_PREFIX_DELETE);

			// Reads the selected patient at construction, so this view must only be opened with a
			// patient selected.
			Info = TextDict.GetText(
				PrefixResources.LANGUAGE_PREFIX_DELETE + "ConfirmDelete",
				dockWindowControler.PatientsListModelView.CurrentSelectPatient.Imie +
				" " +
				dockWindowControler.PatientsListModelView.CurrentSelectPatient.Nazwisko);

			// CanDeleteExecute ties the button's enabled state to the validation result.
			DeleteCommand = new DelegateCommand(DeleteExecute, CanDeleteExecute);

			BottomMenuBar.AddItem(
				new ButtonItem()
				{
					Command = DeleteCommand,
					Text = TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "Delete")
				}, MenuPositionEnum.Center);

			BottomMenuBar.AddItem(
				new ButtonItem()
				{
					Command = dockWindowControler.CancelCommand,
					Text = TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "Cancel")
				}, MenuPositionEnum.Center);
		}

		/// <summary>
		/// Usuwa pacjenta
		/// </summary>
		private void DeleteExecute()
		{
			// Validates everything first so an untouched, empty reason field is also reported
			// before the check below.
			Validator.ValidateAll();
			Features.PatientList.ViewModels.PatientElementModelView patient = dockWindowControler.PatientsListModelView.CurrentSelectPatient;
			// Skips unsaved patients (negative id) and a missing selection as well as invalid
			// input.
			if (CanDeleteExecute() && patient != null && patient.Id >= 0)
			{
				// Locks the record for this user before deleting, so no one else edits it while it
				// is removed.
				ISessionDataStatus canDelete = dockWindowControler.SessionService.CheckDocumentAndBlockIt(dockWindowControler.PatientsListModelView.CurrentSelectPatient.Id, PrefixResources.TABLE_NAME);
				try
				{
					string msg;
					switch (canDelete.Status)
					{
						case Stuff.Services.Session.SessionDataStatusEnum.DataCanBeBlocked:
						// A record already locked by the same user may also be deleted; any other
						// lock status falls to the default branch.
						case Stuff.Services.Session.SessionDataStatusEnum.AllReadyBlockedByThisUser:
							{
								var tableAdapter = Database.Patients.GetPacjenciTableAdapter(dockWindowControler.ConnectionProvider);
								// The first argument is passed as true and the reason from the
								// form goes with the id to the delete call.
								tableAdapter.DeletePatient(
									true,
									reason,
									dockWindowControler.PatientsListModelView.CurrentSelectPatient.Id);
								// Unlocks only after a successful delete; if the delete throws,
								// control goes to the catch and the lock stays.
								dockWindowControler.SessionService.UnBlockStudy(patient.Id, PrefixResources.TABLE_NAME);
								dockWindowControler.Response("message", TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "PatientIsDeleted"));
							}
							break;
						default:
							// The status object builds the message, with the patient's name added,
							// so the user sees why the record is unavailable.
							msg = canDelete.GetMessage(
									TextDict.LanguageDict.GetTextPath(
										PrefixResources.LANGUAGE_PREFIX,
										"PatientInfo",
										patient.Imie + " " + patient.Nazwisko
									)
								);
							dockWindowControler.Response("message", msg);
							break;
					}
				}
				catch (Exception ex)
				{
					// Failures are logged and passed to the controller rather than thrown up to
					// the UI.
					LogFile.Report(TraceEventType.Error, ex);
					dockWindowControler.Response("ERROR", ex);
				}
			}
		}

		/// <summary>
		/// Sprawdza możliwość usuwania pacjenta
		/// </summary>
		/// <returns>true - pacjent może być usunięty</returns>
		private bool CanDeleteExecute()
		{
			// Only validation state decides; selection and lock state are checked when the command
			// runs.
			return !HasErrors;
		}
	}
}
