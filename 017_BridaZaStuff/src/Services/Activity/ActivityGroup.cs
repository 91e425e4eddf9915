namespace BridaZa.Stuff.Services.Activity
{
    /// <summary>
    /// Groups are numbered 100 apart, and EnumActivity codes in the hundreds of a group fall within
    /// it; User 101 to 158, for example. The members are not listed in numeric order.
    /// </summary>
    public enum ActivityGroup
    {
        /// <summary>
        /// Study is 300 and Patient is 200, so listing order differs from value order.
        /// </summary>
        User = 100, // Logowanie, tworzeenie i usuwanie użytkowników, zmiany praw dostępu  
        Study = 300, // Tworzenie, edytowanie i usuwanie badań                             
        Patient = 200, // Patient
        Setting = 500, // Zmiana ustawień                                                    
        Document = 600, // Tworzenie, Edytowanie, Usuwanie 

        Unknown = 900, // Nieznane

        System = 2000,

        // Other names the callers use.
        Studies = Study,
        Patients = Patient,
        Documents = Document,
    }
}
