/*
 * Single-callback contract; callers decide when OnSetCurrent runs.
 */
namespace BridaZa.ElementySystemu.Authorization.AccessRecovery.ViewModel
{
    interface IOnSetCurrent
    {
        void OnSetCurrent();
    }
}
