/*
 * Turns a study status into the code kept in the badania.status column and into the label shown to
 * the user.
 */
namespace BridaZa.Documents.General
{
    /// <summary>
    /// The stored form of a study's status (column badania.status) and its name for the user.
    /// </summary>
    public static class BadanieStatusDB
    {
        /// <summary>
        /// Nowe, New, EditStart and W_Toku share W_TOKU's value and store the same code.
        /// ReadyToCheckState has no stored code and gives an empty text.
        /// </summary>
        public static string ConvertEnumToString(BadanieStatus status)
        {
            switch (status)
            {
                case BadanieStatus.W_TOKU:
                    return BadanieViewModel.StatusWToku;
                case BadanieStatus.ZatwierdzoneZakonczone:
                    return BadanieViewModel.StatusZatwierdzoneZakonczone;
                case BadanieStatus.ZatwierdzoneNiezakonczone:
                    return BadanieViewModel.StatusZatwierdzoneNiezakonczone;
                default:
                    return "";
            }
        }

        /// <summary>
        /// All four distinct states are named here, so the "Nowe" default only meets values cast
        /// from outside the enum. A new study, being W_TOKU, shows "W toku".
        /// </summary>
        public static string ConvertEnumToFullName(BadanieStatus status)
        {
            switch (status)
            {
                case BadanieStatus.W_TOKU:
                    return "W toku";
                case BadanieStatus.ZatwierdzoneZakonczone:
                    return "Zablokowane, wykonane";
                case BadanieStatus.ZatwierdzoneNiezakonczone:
                    return "Zablokowane, niedokończone";
                case BadanieStatus.ReadyToCheckState:
                    return "Do sprawdzenia";
                default:
                    return "Nowe";
            }
        }
    }
}
