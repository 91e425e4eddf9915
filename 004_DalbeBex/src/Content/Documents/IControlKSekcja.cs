using CSharpClasses.Controls.Events;

namespace DalbeBex.Content.Documents;

/// <summary>
/// Content that owns a KSekcja part of a document.
/// </summary>
public interface IControlKSekcja
{
  /// <summary>
  /// To get the KSekcao class handling the DocumentPart
  /// </summary>
  KSekcja KSekcja { get; }
}
