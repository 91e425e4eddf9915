namespace CSharpClasses.Controls.Events;

/// <summary>
/// Notifies when the model behind an object was changed
/// </summary>
public interface INotifyModelChanged
{
  /// <summary>
  /// Raised when the model behind the object is replaced.
  /// </summary>
  event ModelChangedEventHandler ModelChanged;
}
