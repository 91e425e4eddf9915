/*
 * Lets a type expose a ModelChanged event, which subscribers handle through
 * ModelChangedEventHandler.
 */
namespace CSharpClasses.Controls.Events
{
    public interface INotifyModelChanged
    {
        event ModelChangedEventHandler ModelChanged;        
    }
}
