namespace DalbeBex.Common;

/// <summary>
/// Values are bit flags and can be combined. Print, Bold, Clear and Greyscale start at bit 5, which
/// leaves bits 3 and 4 unused. For example, EditPreview is 0b11, which is 3.
/// </summary>
public enum StyleResourcesType
{
  /// <summary>
  /// Normal mode where the user is editing the content of the window
  /// </summary>
  Edit = 0b1,

  /// <summary>
  /// Document View Mode, to allow much bigger measures to the DataTemplate
  /// </summary>
  Preview = 0b10,

  /// <summary>
  /// To be used when the Data is to be stored inside a BlockResult class
  /// </summary>
  BlockResult = 0b100,

  /// <summary>
  /// To set the Colors to be shown in view
  /// </summary>
  Print = 1 << 5,

  /// <summary>
  /// To allow bold letters
  /// </summary>
  Bold = 1 << 6,

  /// <summary>
  /// To not show the markers on the background of the view
  /// </summary>
  Clear = 1 << 7,

  /// <summary>
  /// To change the colors of the fonts and the figures to the MonoChrome Black in proportion to the original color luminosity
  /// </summary>
  Greyscale = 1 << 8,

  /// <summary>
  /// To Set the Edit mode and the Preview mode at the same time
  /// </summary>
  EditPreview = Edit | Preview
}
