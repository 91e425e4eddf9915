/*
 * Lets a view model ask its view to focus the control that holds an acceptance error.
 */
namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public interface IOrderConsentsPartView
    {
        void FocusControlWithAcceptanceError();
    }
}
