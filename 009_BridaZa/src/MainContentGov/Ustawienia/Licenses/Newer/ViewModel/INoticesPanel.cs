/*
 * Clear, Append and AppendLine text operations on a notices panel.
 */
namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public interface INoticesPanel
    {
        void Clear();
        void Append(string text);
        void AppendLine(string text);
    }
}
