namespace DalbeBex.Insert.GT.Configuration
{
#region public class SferaConfiguration
    /// <summary>
    /// Konfiguracja połączenia z systemem SFERA
    /// </summary>
    public class SferaConfiguration
    {
        /// <summary>
        /// Instancja bazy Sfera w postaci SERWER\INSTANCJA
        /// </summary>
        public string SferaInstance { get; set; }
        /// <summary>
        /// Baza Daych Sfery
        /// </summary>
        public string SferaDatabase { get; set; }
        /// <summary>
        /// Nazwa użytkownika bazy danych do połączenia
        /// </summary>
        public string SferaDatabaseUsername { get; set; }
        /// <summary>
        /// Hasło użytkownika bazy danych do połączenia
        /// </summary>
        public string SferaDatabasePassword { get; set; }
        /// <summary>
        /// Operator programu SFERA
        /// </summary>
        public string SferaOperator { get; set; }
        /// <summary>
        /// Hasło operatora programu SFERA
        /// </summary>
        public string SferaOperatorPassword { get; set; }
        /// <summary>
        /// ID magazynu Sfera
        /// </summary>
        public int SferaMagazynId { get; set; }
        /// <summary>
        /// Sfera typ autentykacji
        /// </summary>
        public AutentykacjaEnum SferaTypAutentykacja { get; set; }

        /// <summary>
        /// Konfiguracja połączenia z systemem SFERA
        /// </summary>
        public SferaConfiguration()
        { }
    }
#endregion
}
