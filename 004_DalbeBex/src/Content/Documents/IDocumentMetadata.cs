using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents;

/// <summary>
/// Metadata that describes a displayed document.
/// </summary>
public interface IDocumentMetadata: INotifyPropertyChanged
{
  /// <summary>
  /// Gets the unique identifier for the document.
  /// </summary>
  /// <remarks>
  /// The document identifier is intended to uniquely distinguish an in-memory document from other similar documents
  /// in the same arrangement. The identifier does not represent an explicit SavePath value.
  /// Choices like to use a hash or a Unique GUID-Base64 encoded as String
  /// Allows to make a real linb on the module  between the logic and visual parts of the application
  /// </remarks>
  string DocumentFullId { get; }
  
  /// <summary>
  /// Gets the orientation of the document.
  /// </summary>
  /// <value>
  /// The orientation of the document. This property should be considered read-only.
  /// </value>
  Orientation Orientation { get; }
  
  /// <summary>
  /// Gets the current margin of the visual content.
  /// </summary>
  /// <value>
  /// The current margin.
  /// </value>
  /// <remarks>
  /// The Margin property returns the thickness of the margins to be used when determining visual placement of child elements.
  /// The value is set as part of the layout system's Measure and Arrange methods, using a measurement and arrangement process to
  /// determine an appropriate value based on all other properties and constraints, including Height, Width, MinHeight,
  /// MaxHeight, and alignment properties. No attributes in the framework— including layout properties such as the
  /// alignment properties— correspond to the Margin value.
  /// Specifying the Margin property is not the only mechanism that influences layout, and specifying Margin alone is
  /// not guaranteed to produce a particular visual result.
  ///
  /// Rather than use the element's Margin property directly, implementations of a MeasureOverride or ArrangeOverride method
  /// typically only honor the value of Margin through inflation or deflation of the constraint size as a result of a call
  /// to LayoutHelper.ApplyLayoutConstraints.
  /// </remarks>
  public Thickness Margin { get; }
}
