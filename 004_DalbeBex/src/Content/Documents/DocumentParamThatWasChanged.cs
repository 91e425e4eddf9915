namespace DalbeBex.Content.Documents;

/// <summary>
/// Names which document parameter changed in a notification.
/// </summary>
public enum DocumentParamThatWasChanged
{
  /// <summary>
  /// The current/actual page number.
  /// </summary>
  CurrentPageNumber,
  /// <summary>
  /// The current/actual view scale.
  /// </summary>
  ViewScale,
  /// <summary>
  /// The list of pages, or the amount of pages.
  /// </summary>
  Pages
  
}
