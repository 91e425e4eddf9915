namespace BridaZa.Stuff.Services.Activity
{
    /// <summary>
    /// Special user names that stand in for a person in activity records.
    /// </summary>
    public static class ActivityUsers
    {
        #region ====== ParallelOperation ======

        /// <summary>
        /// W APP_REST_API oznacza systemową operację - operacja ta jest poza wszelką kontrolą użytkowników i traktujemy ją jak
        /// wykonywaną przez system operacyjny - tym samym uznajemy ją za bezpieczną i możliwą do wykonania przez serwer
        /// </summary>
        public const string USER_SYSTEM = "SYSTEM";

        /// <summary>
        /// Obsługująca procedurę (krok procedury)
        /// </summary>
        public const string USER_PROCEDURE = "PROCEDURE";

        #endregion
    }
}
