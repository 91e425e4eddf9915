using BridaZa.ElementySystemu.Database;
using BridaZa.ElementySystemu.SystemConfiguration;
using BridaZa.MainContentGov.Administracja.Aktualizations;

namespace BridaZa.Launcher.ViewModels
{
    /// <summary>
    /// Has no members.
    /// </summary>
    internal class DocumentXMLVersionViewModel
    {
    }
}
