using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang;
using BridaZa.Documents.Enums;
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Resource.Language;
using Prism.Commands;
using System.Windows.Input;

namespace BridaZa.Patients.ViewModels
{
	/// <summary>
	/// Model widoku do edytowania danych pacjenta
	/// </summary>
	public class PatientEditModelView : ValidationBindableBase, IControlContent
	{
		/// <summary>
		/// Zmienna przechowująca tryb otwarcia widoku
		/// </summary>
		private readonly OpenModeEnum openMode;

		/// <summary>
		/// Zmienna przechowująca kontroler dokowalnego okna
		/// </summary>
		private readonly IDockWindowPatientControler controler;

		/// <summary>
		/// Zmienna przechowująca tytuł widoku
		/// </summary>
		private string title;

		/// <summary>
		/// Zmienna określająca edytowalność widoku
		/// </summary>
		private bool isEditable;

		/// <summary>
		/// Pobiera tytuł widoku
		/// </summary>
		public string Title
		{
			get => title;
			private set => SetProperty(ref title, value);
		}

		/// <summary>
		/// Pobiera wartość określającą, czy widok jest edytowalny
		/// </summary>
		public bool IsEditable
		{
			get => isEditable;
			private set => SetProperty(ref isEditable, value);
		}

		/// <summary>
		/// Pobiera polecenie do zapisu danych
		/// </summary>
		public ICommand SaveCommand { get; private set; }

		/// <summary>
		/// Pobiera menu paska górnego dokowalnego okna
		/// </summary>
		public MenuBarModelView TopMenuBar { get; } = null;

		IDockWindowController IControlContent.Controller => controler;

		/// <summary>
		/// Pobiera menu paska dolnego dokowalnego okna
		/// </summary>
		public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView();

		/// <summary>
		/// Inicjalizuje klasę
		/// </summary>
		/// <param name="controler">Kontroler dokowalnego okna</param>
		/// <param name="openMode">Tryb otwarcia widoku</param>
		public PatientEditModelView(IDockWindowPatientControler controler, OpenModeEnum openMode = OpenModeEnum.EditMode)
		{
			this.openMode = openMode;
			this.controler = controler;

			// Add and edit modes are editable; every other mode, including preview, is read-only.
			switch (openMode)
			{
				case OpenModeEnum.AddNewMode:
					Title = TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Create");
					IsEditable = true;
					break;
				case OpenModeEnum.EditMode:
					Title = TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Edit");
					IsEditable = true;
					break;
				default:
					Title = TextDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Preview");
					IsEditable = false;
					break;
			}

			// Can-execute also blocks saving in preview mode, so the button is disabled there.
			SaveCommand = new DelegateCommand(SaveExecute, CanSaveExecute);

			BottomMenuBar.AddItem(
				new ButtonItem() { Command = SaveCommand, Text = "Zapisz" },
				MenuPositionEnum.Center
			);

			BottomMenuBar.AddItem(
				new ButtonItem() { Command = controler.CancelCommand, Text = "Anuluj" },
				MenuPositionEnum.Center
			);
		}

		/// <summary>
		/// Zapisuje edytowane dane pacjenta
		/// </summary>
		private void SaveExecute()
		{
			// Running all rules first catches fields the user never touched before the save is
			// allowed.
			Validator.ValidateAll();

			if (CanSaveExecute())
			{
				// The controller does the actual save; this model only sends the command name, so
				// that string must match what the controller expects.
				controler.Response("savePatientDada");
			}
		}

		/// <summary>
		/// Sprawdza, czy możliwe jest zapisywanie edytowanych danych pacjenta
		/// </summary>
		/// <returns>true - można zapisywać</returns>
		private bool CanSaveExecute()
		{
			// PreViewMode never saves, whatever the validation state.
			return openMode != OpenModeEnum.PreViewMode && !HasErrors;
		}
	}
}
