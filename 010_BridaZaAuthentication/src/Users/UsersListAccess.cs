using DalbeBex;
using BridaZa.Authentication.Data;
using BridaZa.Database;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using static System.Net.Mime.MediaTypeNames;
using BridaZa.Stuff.General.Documents;
using BridaZa.Authentication.Principal;

namespace BridaZa.Authentication.Users
{
	/// <summary>Daje dostęp do listy ostatnio używanych osób ( imię nazwisko stanowisko certyfikat ).
	/// Z możliwością filtrowania i wyboru tylko tych które są przydzielone do pacjenta.</summary>
	public class UsersListAccess : BindableBase, IUsersListAccess
	{
		/// <summary>Lista zawierająca listę stanowisk </summary>
		public ReadOnlyObservableCollection<PersonInUserList> UserList { get; }

		/// <summary>
		/// Backing store for UserList. Every change goes through this class, and bound views see it
		/// through the read-only wrapper.
		/// </summary>
		private ObservableCollection<PersonInUserList> userList = new ObservableCollection<PersonInUserList>();

		/// <summary>Creates a new instance of UsersList (For documents - commands)</summary>
		public UsersListAccess()
		{
			// The wrapper reads the live collection, so later Add and Clear calls reach UserList
			// without building a new one.
			UserList = new(userList);
		}

		public void ClearUserList()
        {
			userList.Clear();
        }

		#region FillDataFromDB
		/// <summary>Pobierz dane z bazy danych dla zadanej funkcjonalności</summary>
		/// <param name="func">funkcjonalność do pobrania danych</param>
		/// <param name="patient">identyfikator pacjenta</param>
		/// <param name="mergePrevious">Czy dodać dane do istniejących czy zastąpić</param>
		public void FillDataFromDB(Functionalities func, IDatabaseProvider databaseProvider, int? patient, bool mergePrevious = false)
			=> FillDataFromDB(func, null, databaseProvider, patient, mergePrevious);


        public void AddUsedUser(string userName, string certificate)
        {
            PersonInUserList newUser = new PersonInUserList(userName, certificate);
            AddUsedUser(newUser);
        }

        /// <summary>
        /// Duplicates are detected by PersonInUserList equality. This is a different test from the
        /// Name-only check used when loading from the database.
        /// </summary>
        public void AddUsedUser(PersonInUserList user)
        {
            if (!userList.Contains(user))
            {
                userList.Add(user);
            }
        }



        /// <summary>Pobierz dane z bazy danych dla zadanej funkcjonalności</summary>
        /// <param name="func">funkcjonalność do pobrania danych</param>
        /// <param name="columnName">nazwa kolumny wzorcowej dokumentu</param>
        /// <param name="patient"></param>
        /// <param name="mergePrevious">Czy dodać dane do istniejących czy zastąpić</param>
        public void FillDataFromDB(Functionalities func, string columnName, IDatabaseProvider databaseProvider
            , int? patient, bool mergePrevious)
        {
            using (var connectionContext = databaseProvider.DatabaseUseFactory.Use())
            {
                // A blank column name, or one that matches no certificate document type code, is
                // replaced by an empty string before the query.
                if (string.IsNullOrWhiteSpace(columnName) || !DocumentTypeWithCertificate.ListOfDocumentTypesForCertificate.Any(x => x.Code == columnName))
                {
                    columnName = string.Empty;
                }

                // The adapter shares the connection and transaction of the surrounding context, so
                // the query runs in the same unit of work.
                using (var userNamesTableAdapter = new DataSetsTableAdapters.userNamesTableAdapter
                {
                    Connection = connectionContext.Connection,
                    Transaction = connectionContext.Transaction
                })
                {
                    // With no UserPrincipal on the thread, the patient argument is left as the
                    // caller passed it.
                    UserPrincipal userPrincipal = Thread.CurrentPrincipal as UserPrincipal;
                    if (userPrincipal != null)
                    {
                        if (userPrincipal.AllowedTo(Functionalities.Administration_ShowAllUsersFromAllUnits))
                        {
                            patient = null; //Nie filtruj wyników po pacjencie.
                        }
                        else
                        {
                            userPrincipal.AllowedTo(Functionalities.UsersTemplatesSetting_DoctorWizard);
                        }
                    }
                    DataSets.userNamesDataTable userNamesTable = userNamesTableAdapter.GetUsersForDocument(columnName, patient, (int)func);
                    SetUserListFromDataTable(userNamesTable.Rows.Cast<DataSets.userNamesRow>(), mergePrevious);
                }
            }
        }


        /// <summary>
        /// The rows are turned into persons before the list is cleared. If reading a row throws,
        /// the current list is kept unchanged.
        /// </summary>
        internal void SetUserListFromDataTable(IEnumerable<DataSets.userNamesRow> uzytkownicyRows, bool mergePrevious = false)
        {
            List<PersonInUserList> user = new List<PersonInUserList>();
            foreach (var uzytkownicyRow in uzytkownicyRows)
            {
                var name = new PersonInUserList(
                    uzytkownicyRow.Imie, uzytkownicyRow.Nazwisko,
                    uzytkownicyRow.IsstanowiskoNull() ? null : uzytkownicyRow.stanowisko,
                    uzytkownicyRow.Iscertificate_numberNull() ? null : uzytkownicyRow.certificate_number);
                user.Add(name);
            }
            if (!mergePrevious) ClearUserList();
            foreach (var item in user)
            {
                // Entries are deduplicated by Name only, so the first person with a given name
                // wins. This covers names already in the list and repeats within the same batch.
                if (!userList.Any(x => x.Name == item.Name)) userList.Add(item);
            }
		}
		#endregion MyRegion FillDataFromDB

	}
}
