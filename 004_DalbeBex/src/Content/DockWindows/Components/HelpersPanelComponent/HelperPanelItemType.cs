/*
 * Helper panel item kinds; values are explicit, so casting gives 5, 10 or 7.
 */
namespace DalbeBex.Content.DockWindows.Components.HelpersPanelComponent;

public enum HelperPanelItemType
{
  Normal = 5,
  Error = 10,
  Attention = 7,
}
