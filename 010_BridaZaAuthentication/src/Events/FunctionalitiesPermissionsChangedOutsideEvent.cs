using Prism.Events;


namespace BridaZa.Authentication.Events
{
    /// <summary>
    /// Zdarzenie informujące o zmianie uprawnień funkcjonalności (domyślnie w
    /// oknie/widoku uprawnień użytkowników).
    /// </summary>
    public class FunctionalitiesPermissionsChangedOutsideEvent : PubSubEvent
    {
    }
}
