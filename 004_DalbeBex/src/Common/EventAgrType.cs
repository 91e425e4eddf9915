namespace DalbeBex.Common;

/// <summary>
/// The outcome passed to NameEventHandler.
/// </summary>
public enum EventAgrType
{
  ///<summary>
  /// To Cancel the operation 
  /// </summary>
  Cancel,
  /// <summary>
  /// To allow the Name to be applied
  /// </summary>
  Saved,
}
