/*
 * Names the hundred-based code ranges that group Functionalities values; each group value is the
 * base of its range, so DocumentEdit 103 falls under Document 100 and PatientDelete 604 under
 * Patient 600.
 */
namespace BridaZa.Authentication.Principal
{
    /// <summary>
    /// Internal, so only code in this assembly can use these group codes.
    /// </summary>
    internal enum FunctionalitiesGroup : int
    {
        #region * Document - 100

        // 100 ............. 100  Działania Leczniczne
        Document = 100,

        #endregion

        #region * User - 200

        // 200 ............. 200  Użytkownicy
        User = 200,

        #endregion

        #region * Licence - 300

        // ................. 300
        Licence = 300,

        #endregion

        #region * Settings - 400

        // 400 ............. 400  Ustawienia
        Settings = 400,

        #endregion

        #region * Register - 500

        // 500 ............. 500  Rejestr
        Register = 500,

        #endregion

        #region * Patient - 600

        // 600 ............. 600  Pacjenci
        Patient = 600,
        

        #endregion

        #region * Print - 800

        // 800 ............. 800  Wydruki
        Print = 800

        #endregion

    }
}
