/*
 * Declares an empty internal class with no fields, properties or methods.
 */
using BridaZa.ElementySystemu.Database;

namespace BridaZa.Launcher.ViewModels
{
    internal class DocumentXMLVersionViewModel
    {
    }
}
