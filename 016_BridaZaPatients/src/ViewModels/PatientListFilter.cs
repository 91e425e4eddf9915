using Prism.Mvvm;
using BridaZa.Authentication.Users;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Patients.ViewModels
{
	/// <summary>
	/// Klasa przechowująca ustawienia listy pacjentów
	/// </summary>
	public class PatientListFilter : UserSettingsReader
	{
		/// <summary>
		/// Zmienna określająca nazwe dla zasobu dla użytkownika
		/// </summary>
		private const string USER_FILTER = "PatientFilter";

		/// <summary>
		/// Zmienna przechowująca tekst filtra
		/// </summary>
		private string filtrText = string.Empty;

		/// <summary>
		/// Zmienna przechowująca id wybranego oddziału
		/// </summary>
		private int department = -1;

		/// <summary>
		/// Zmienna przechowująca id wybranej grupy pacjentów
		/// </summary>
		private int patientGroup = -1;

		/// <summary>
		/// Zmienna przechowująca ilość pacjentów, którzy są wyświetlani
		/// </summary>
		private int countShowPatient = -1;

		/// <summary>
		/// Zmienna przechowująca status wybranych pacjentów z listy
		/// </summary>
		private int status = -1;

		/// <summary>
		/// Zmienna przechowująca wartość opoznienia przy wyjściu z textboxa nazwiska
		/// </summary>
		private double delay = 500;

		/// <summary>
		/// Zmienna przechowująca informacje na temat używanie operatora like,
		/// czyli wyszukiania pacjentów zaczynających się na taki sam ciąg znaków jakie zostały wpisane
		/// </summary>
		private bool useLike;

		/// <summary>
		/// Zmienna przechowująca informacje na temat wyświetlania pacjentów usuniętych
		/// </summary>
		private bool showDeleted;

		/// <summary>
		/// Zmienna przechowująca aktualny rok szkolny
		/// </summary>
		private int yearSchool;

		/// <summary>
		/// Pobiera opoznienie przy wyjściu z textboxa nazwiska
		/// </summary>
		public double Delay
		{
			get
			{
				return delay;
			}
			set
			{
				SetProperty(ref delay, value);
			}
		}

		/// <summary>
		/// Pobiera status wybranych pacjentów z listy
		/// </summary>
		public int Status
		{
			get
			{
				return status;
			}
			set
			{
				SetProperty(ref status, value);
			}
		}

		/// <summary>
		/// Pobiera ilość pacjentów, którzy są wyświetlani
		/// </summary>
		public int CountShowPatient
		{
			get
			{
				return countShowPatient;
			}
			set
			{
				SetProperty(ref countShowPatient, value);
			}
		}

		/// <summary>
		/// Pobiera id wybranej grupy pacjentów
		/// </summary>
		public int PatientGroup
		{
			get
			{
				return patientGroup;
			}
			set
			{
				SetProperty(ref patientGroup, value);
			}
		}

		/// <summary>
		/// Pobiera id wprowadzonego lub wybranego w bazie roku szkolnego, 
		/// wykorzystywane przy wyborze i wyszukiwania badań po roku szkolnym
		/// </summary>
		public int YearSchool
		{
			get
			{
				return yearSchool;
			}
			set
			{
				SetProperty(ref yearSchool, value);
			}
		}

		/// <summary>
		/// Pobiera id wybranego oddziału
		/// </summary>
		public int Department
		{
			get
			{
				return department;
			}
			set
			{
				SetProperty(ref department, value);
			}
		}

		/// <summary>
		/// Pobiera wartość określającą, czy wyświetlani są pacjenci usunięci
		/// </summary>
		public bool ShowDeleted
		{
			get
			{
				return showDeleted;
			}
			set
			{
				SetProperty(ref showDeleted, value);
			}
		}

		/// <summary>
		/// Pobiera wartość określającą, czy używany jest operator like,
		/// czyli do wyszukiania pacjentów zaczynających się na taki sam ciąg znaków jakie zostały wpisane
		/// </summary>
		public bool UseLike
		{
			get
			{
				return useLike;
			}
			set
			{
				SetProperty(ref useLike, value);
			}
		}

		/// <summary>
		/// Pobiera tekst filtra
		/// </summary>
		public string TextFilter
		{
			get
			{
				return filtrText;
			}
			set
			{
				SetProperty(ref filtrText, value);
			}
		}

		/// <summary>
		/// Inicjalizuj klasę
		/// </summary>
		/// <param name="userSetting">Ustawienia użytkownika</param>
		public PatientListFilter(IUserSetting userSetting) : base(userSetting, USER_FILTER) { }
	}
}
