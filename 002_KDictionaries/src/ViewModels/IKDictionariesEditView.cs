/*
 * Lets a view report whether it is ready to save and expose its errors.
 */
namespace KDictionaries.ViewModels
{
    public interface IKDictionariesEditView
    {
        bool IsReadyToSave();
        void ExposeErrors();
    }
}
