/*
 * Grid that lays its children out in rows of ItemsPerRow. Setting a positive value subscribes a
 * LayoutUpdated handler that rebuilds RowDefinitions and assigns each child's Grid.Row by its
 * index. A later change of the property makes an older handler unsubscribe itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
  public class KGrid : Grid
  {
    public int ItemsPerRow {
      get { return (int)GetValue(ItemsPerRowProperty); }
      set { SetValue(ItemsPerRowProperty, value); }
    }
    public static readonly DependencyProperty ItemsPerRowProperty =
      DependencyProperty.Register(
      "ItemsPerRow",
      typeof(int),
      typeof(KGrid),
      new PropertyMetadata(
        0,
        new PropertyChangedCallback(OnItemsPerRowPropertyChanged)));

    private static void OnItemsPerRowPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      Grid grid = d as Grid;
      if (d == null)
        return;

      int itemsPerRow = (int)e.NewValue;
      if (itemsPerRow <= 0)
        return;

      // Declared as null first so the lambda can refer to itself when it removes itself from
      // LayoutUpdated.
      EventHandler handler = null;
      handler = (s, e2) => {
        // Each property change adds a new handler, so a handler whose value no longer matches
        // removes itself rather than running.
        if ((int)grid.GetValue(ItemsPerRowProperty) != itemsPerRow) {
          grid.LayoutUpdated -= handler;
          return;
        }
        int childCount = grid.Children.Count;
        // Rounded-up division. Example: 7 children at 3 per row give 3 rows, and the children get
        // rows 0,0,0,1,1,1,2.
        int rowCount = (childCount + itemsPerRow - 1) / itemsPerRow;
        // Rows are rebuilt only when the count differs, so repeated layout passes leave existing
        // definitions alone.
        if (rowCount != grid.RowDefinitions.Count) {
          grid.RowDefinitions.Clear();
          for (int i = 0; i < rowCount; i++) {
            grid.RowDefinitions.Add(new RowDefinition());
          }
        }
        for (int j = 0; j < childCount; j++) {
          Grid.SetRow(grid.Children[j] as FrameworkElement, j / itemsPerRow);
        }
      };
      grid.LayoutUpdated += handler;
    }
  }
}
