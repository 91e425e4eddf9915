using System.Collections.ObjectModel;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.Providers.Users;

/// <summary>
/// Interface dla users list accessa
/// </summary>
public interface IUsersListAccess {
    /// <summary>
    /// Lista użytkowników
    /// </summary>
    ReadOnlyObservableCollection<PersonInUserList> UserList { get; }

    /// <summary>
    /// Czyści listę
    /// </summary>
    void ClearUserList();

    /// <summary>
    /// Funkcja pozwalająca wypełnić listę danymi
    /// </summary>
    /// <param name="func">funkcjonalność, dla której mają zostać pobrane dane</param>
    /// <param name="columnName">nazwa kolumny , jaka ma być użyta</param>
    /// <param name="databaseProvider">Provider bazy danych </param>
    /// <param name="patient">Uchwyt pacjenta</param>
    /// <param name="mergePrevious">czy stare wyniki mają być scalone z nowymi w przypadku dotychczasowego wyszukiwania</param>
    void FillDataFromDB(Functionalities func, string columnName, IDatabaseProvider databaseProvider, int? patient, bool mergePrevious);

    /// <summary>
    /// Overload with no column name; it passes null as columnName to the full version.
    /// </summary>
    public void FillDataFromDB(Functionalities func, IDatabaseProvider databaseProvider, int? patient, bool mergePrevious) {
        FillDataFromDB(func, null, databaseProvider, patient, mergePrevious);
    }

    /// <summary>
    /// Funkcjonalność pozwalająca dodać użytkownika na listę
    /// używanych użytkowników
    /// </summary>
    /// <param name="name">nazwa</param>
    /// <param name="certificate">certyfikat</param>
    void AddUsedUser(string name, string certificate);

    /// <summary>
    /// Overload taking a ready PersonInUserList instead of a name and certificate pair.
    /// </summary>
    void AddUsedUser(PersonInUserList user);
}
