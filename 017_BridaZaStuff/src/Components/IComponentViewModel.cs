/*
 * A component view model exposes its current status and an initialization step.
 */
namespace BridaZa.Stuff.Components
{
    public interface IComponentViewModel : IComponentBasic
    {
        string Status { get; }
        void Init();
    }
}
