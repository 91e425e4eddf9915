using System;
using System.Collections.Generic;
using System.Linq;
using FrameworkUIElement = System.Windows.FrameworkElement;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Panel = System.Windows.Controls.Panel;
using FrameworkUIElement2 = System.Windows.UIElement;
using DependencyObject = System.Windows.DependencyObject;
using DependencyProperty = System.Windows.DependencyProperty;
using PropertyMetadata = System.Windows.PropertyMetadata;
using PropertyChangedCallback = System.Windows.PropertyChangedCallback;
using DependencyPropertyChangedEventArgs = System.Windows.DependencyPropertyChangedEventArgs;
using ValidateValueCallback = System.Windows.ValidateValueCallback;

namespace DalbeBex.Controls
{
  /// <summary>
  /// A "Flow Diagram" that generates its connecting lines based on Attached Row, Column and Node Properties.
  /// Lines attach to the nodes which are references to other items.
  /// And nodes can be other items in the diagram as well.
  /// </summary>
  [ContentProperty("Children")]
  public class KDiagram : Panel
  {
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="KDiagram"/> class.
    /// </summary>
    public KDiagram() { }

    #endregion

    #region Flow Diagram Properties

    #region LineBrush
    /// <summary>
    /// Gets or sets the Brush used to draw the line.
    /// </summary>
    /// <value>A <see cref="Brush"/> Defaults to <see cref="Brushes.Black">Black</see>.</value>
    public Brush LineBrush {
      get { return (Brush)GetValue(LineBrushProperty); }
      set { SetValue(LineBrushProperty, value); }
    }
    /// <summary>
    /// Identifies the <see cref="LineBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty LineBrushProperty =
        DependencyProperty.
        Register("LineBrush",
          typeof(Brush),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));
    #endregion LineBrush

    #region Thickness
    /// <summary>
    /// Gets or sets the the width of the item line.
    /// </summary>
    /// <value>A <see cref="System.Double"/> Defaults to 1.</value>
    public double Thickness
    {
      get { return (double)GetValue(ThicknessProperty); }
      set { SetValue(ThicknessProperty, value); }
    }
    /// <summary>
    /// Identifies the <see cref="Thickness"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ThicknessProperty =
        DependencyProperty.
        Register("Thickness",
          typeof(double),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender),
          IsDoubleValueNotNegative);
    #endregion Thickness

    #region ThicknessLength
    /// <summary>
    /// Gets or sets the maximum space between neighbouring columns and rows.
    /// </summary>
    /// <value>A <see cref="System.Double"/> Defaults to 10.</value>
    public double ThicknessLength
    {
      get { return (double)GetValue(ThicknessLengthProperty); }
      set { SetValue(ThicknessLengthProperty, value); }
    }
    /// <summary>
    /// Identifies the <see cref="ThicknessLength"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ThicknessLengthProperty =
        DependencyProperty.
        Register("ThicknessLength",
          typeof(double),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender),
          IsDoubleValueNotNegative);
    #endregion ThicknessLength
    #endregion

    #region Attached Properties for child elements
    #region Row
    /// <summary>
    /// Sets the <see cref="KDiagram.RowProperty"/> attached property value.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="row">The row.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public static void SetRow(FrameworkUIElement2 element, int row)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(RowProperty, row);
    }

    /// <summary>
    /// Gets the <see cref="KDiagram.RowProperty"/> attached property value.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns>The <see cref="KDiagram.RowProperty"/> value of the specified element.</returns>
    /// <exception cref="System.ArgumentNullException"></exception>
    [AttachedPropertyBrowsableForChildren]
    public static int GetRow(FrameworkUIElement2 element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (int)element.GetValue(RowProperty);
    }

    #region cooments
    /// <summary>
    /// Identifies the attached <see cref="RowProperty"/> dependency property.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="KDiagram.GetRow"/> and <see cref="KDiagram.SetRow"/>
    /// methods to get and set this property.
    /// </remarks>
    #endregion
    public static readonly DependencyProperty RowProperty =
      DependencyProperty.
        RegisterAttached(
          "Row",
          typeof(int),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(0, OnCellAttachedPropertyChanged),
          IsIntValueNotNegative);
    #endregion Attached Property: Row

    #region Column
    /// <summary>
    /// Sets the <see cref="KDiagram.ColumnProperty"/> attached property value.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="column">The column.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public static void SetColumn(FrameworkUIElement2 element, int column)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(ColumnProperty, column);
    }

    /// <summary>
    /// Gets the <see cref="KDiagram.ColumnProperty"/> attached property value.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns>The <see cref="KDiagram.ColumnProperty"/> value of the specified element.</returns>
    /// <exception cref="System.ArgumentNullException"></exception>
    [AttachedPropertyBrowsableForChildren]
    public static int GetColumn(FrameworkUIElement2 element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (int)element.GetValue(ColumnProperty);
    }

    #region comments
    /// <summary>
    /// Identifies the attached <see cref="ColumnProperty"/> dependency property.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="KDiagram.GetColumn"/> and <see cref="KDiagram.SetColumn"/>
    /// methods to get and set this property.
    /// </remarks>
    #endregion
    public static readonly DependencyProperty ColumnProperty =
      DependencyProperty.
        RegisterAttached(
          "Column",
          typeof(int),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(0, OnCellAttachedPropertyChanged),
          IsIntValueNotNegative);
    #endregion Attached Property: Column

    #region Node
    /// <summary>
    /// Gets the value of the <see cref="NodeProperty"/> attached dependency property
    /// for the specified element.
    /// </summary>
    /// <param name="element">The element that the <see cref="NodeProperty"/> value should be
    /// read from.</param>
    /// <returns>The value of the <see cref="NodeProperty"/> dependency property.</returns>
    /// <exception cref="System.ArgumentNullException">if <paramref name="element"/> is 
    /// null reference.</exception>
    public object GetNode(FrameworkUIElement2 element)
    {
      if (element == null) {
        throw new ArgumentNullException("element");
      }

      return element.GetValue(NodeProperty);
    }

    /// <summary>
    /// Sets the value of the <see cref="NodeProperty"/> attached dependency property
    /// for the specified element.
    /// </summary>
    /// <param name="element">The element to set the value of the
    /// <see cref="NodeProperty"/> attached dependency property on.</param>
    /// <param name="nodeRef">The new value of the <see cref="NodeProperty"/>
    /// dependency property.</param>
    /// <exception cref="System.ArgumentNullException">if <paramref name="element"/> is 
    /// null reference.</exception>
    public static void SetNode(FrameworkUIElement2 element, object nodeRef) {
      if (element == null) {
        throw new ArgumentNullException("element");
      }

      element.SetValue(NodeProperty, nodeRef);
    }

    /// <summary>
    ///   Identifies the 
    ///   <see cref="NodeProperty"/> dependency property.
    /// </summary>
    /// <remarks>
    /// This member is an attached dependency property. Use the <see cref="GetNode" /> and
    /// <see cref="SetNode" /> methods to get and set this property.
    /// </remarks>
    public static readonly DependencyProperty NodeProperty =
      DependencyProperty.
        RegisterAttached(
          "Node",
          typeof(object),
          typeof(KDiagram),
          new FrameworkPropertyMetadata(null, OnCellAttachedPropertyChanged));
    #endregion Attached Property: Node
    #endregion

    //Dictionary to specify the x and y coordinates of each child item
    Dictionary<int, double> posChildX = new Dictionary<int, double>();
    Dictionary<int, double> posChildY = new Dictionary<int, double>();
    /// <summary>
    /// Filled in MeasureOverride and read in ArrangeAllChildren. The keys are only the row and
    /// column numbers that children use.
    /// </summary>
    Dictionary<int, double> columnsMaxSize = new Dictionary<int, double>();
    Dictionary<int, double> rowsMaxSize = new Dictionary<int, double>();

    #region Event handlers
    #region ValidateValueCallback
    /// <summary>
    /// A value that fails this check is rejected, and SetValue throws.
    /// </summary>
    private static bool IsIntValueNotNegative(object value) {
      return ((int)value >= 0);
    }

    /// <summary>
    /// NaN fails the comparison, so it is rejected as well.
    /// </summary>
    private static bool IsDoubleValueNotNegative(object value) {
      return ((double)value >= 0);
    }
    #endregion ValidateValueCallback

    #region Attached dependency property default value changed callback handler
    private static void OnCellAttachedPropertyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e) {
      FrameworkUIElement2 child = d as FrameworkUIElement2;
      if (child != null) {
        // Only a child whose visual parent is a KDiagram triggers a new measure and arrange.
        KDiagram flowDiagram = VisualTreeHelper.GetParent(child) as KDiagram;

        if (flowDiagram != null) {
          flowDiagram.InvalidateMeasure();
          flowDiagram.InvalidateArrange();
        }
      }
    }
    #endregion Attached dependency property default value changed callback handler
    #endregion

    #region Arrange child logic
    /// <summary>
    /// Lays out from the column and row sizes that MeasureOverride collected, so it must run after
    /// a measure pass. Returns the given size unchanged when there are no children.
    /// </summary>
    private Size ArrangeAllChildren(Size size) {
      // The leftover space can be negative when the panel is smaller than its content. Example:
      // width 150 and columns totalling 200 give -50.
      double combinedWidthForColumns = size.Width - columnsMaxSize.Sum(x => x.Value);
      double combinedHeightForRows = size.Height - rowsMaxSize.Sum(x => x.Value);
      

      if (columnsMaxSize.Count == 0 || rowsMaxSize.Count == 0)
        return size;

      //Calculate X en Y space thats available between all colums
      Size separateSize = new Size(CalculateSerarateLenght(combinedWidthForColumns, columnsMaxSize.Count), CalculateSerarateLenght(combinedHeightForRows, rowsMaxSize.Count));

      posChildX.Clear();
      posChildY.Clear();
      // Centres the whole column block horizontally, while rows always start at the top. Example:
      // width 300 and columns 50, 70 and 80 give a leftover of 100 and a gap of 10, so X0 = 50 -
      // 10 = 40. The columns then start at 40, 100 and 180, and the block spans 40..260.
      posChildX.Add(0, (combinedWidthForColumns / 2 - (separateSize.Width * (columnsMaxSize.Count - 1)) / 2));
      posChildY.Add(0, 0);
      // Key 0 is seeded first and holds the start offset. If column 0 is unused, the lowest used
      // column takes that offset instead.
      FillDictionaryPossition(posChildX, columnsMaxSize, separateSize.Width);
      FillDictionaryPossition(posChildY, rowsMaxSize, separateSize.Height);

      //Now loop all children and place them in the middle of each column
      foreach (FrameworkUIElement2 item in InternalChildren) {
        int column = GetColumn(item);
        int row = GetRow(item);

        // Each child is placed at the top-left corner of its cell at its own desired size, not
        // stretched to the column width.
        double xcoord = posChildX.ContainsKey(column) ? posChildX[column] : 0;
        double ycoord = posChildY.ContainsKey(row) ? posChildY[row] : 0;

        //Place the element     
        item.Arrange(new Rect(new Point(xcoord, ycoord), item.DesiredSize));
      }
      // Reports the content size with the gap actually used, not ThicknessLength.
      return new Size(columnsMaxSize.Sum(x => x.Value) + (separateSize.Width * (columnsMaxSize.Count - 1)), rowsMaxSize.Sum(x=>x.Value) + separateSize.Height * (rowsMaxSize.Count - 1));
    }

    private double CalculateSerarateLenght(double availableLength, int count) {
      // The gap is limited to ThicknessLength but never drops below 1, even when the leftover is
      // negative or ThicknessLength is 0. Example: leftover 30 over 4 columns gives 10. With a
      // single column or row the gap is multiplied by zero, so its value does not matter.
      if (count > 1)
        return Math.Max(1, Math.Min(ThicknessLength, availableLength / ((count - 1))));
      else
        return 1;
    }

    private void FillDictionaryPossition(Dictionary<int, double> startData, Dictionary<int, double> widths, double length) {

      double currentPosition = startData[0];
      // Only keys that children actually use get a position. Columns 0 and 5 with nothing in
      // between sit next to each other, one gap apart.
      foreach (var item in widths.OrderBy(x => x.Key)) {

        // Keeps the seeded start offset for key 0 instead of overwriting it.
        if (!startData.ContainsKey(item.Key))
          startData.Add(item.Key, currentPosition);

        currentPosition += item.Value + length;
      }
    }
    #endregion
        
    /// <summary>
    /// Works from the panel's computed cell corners and each element's desired size, not from where
    /// the element was rendered.
    /// </summary>
    class ObjectDefinitionHelper
    {
      KDiagram kDiag;
      public Point Position;
      public Size Size;

      public ObjectDefinitionHelper(KDiagram kDiagram, FrameworkUIElement2 element) {
        kDiag = kDiagram;
        Size = element.DesiredSize;
        Position = GetPosition(element);
      }

      /// <summary>
      /// The first point lies on the given node and the last on this element. Either two points
      /// give a straight line, or four points give an elbow whose vertical run sits halfway between
      /// the x ends. Example: x (50,100) and y (20,80) give (50,20), (75,20), (75,80), (100,80).
      /// </summary>
      public List<Point> GetLines(ObjectDefinitionHelper node) {

        List<Point> result = new List<Point>();
        Tuple<double, double> x = Calculate(node.Position.X, node.Size.Width, Position.X, Size.Width);
        // When the items are apart horizontally, the line meets both at their vertical centres.
        Tuple<double, double> y = Calculate(node.Position.Y, node.Size.Height, Position.Y, Size.Height, !IsSamePosition(x));

        if (IsSamePosition(x) || IsSamePosition(y)) {
          result.Add(new Point(x.Item1, y.Item1));
          result.Add(new Point(x.Item2, y.Item2));
        } else {
          result.Add(new Point(x.Item1, y.Item1));
          result.Add(new Point((x.Item1 + x.Item2) / 2, y.Item1));
          result.Add(new Point((x.Item1 + x.Item2) / 2, y.Item2));
          result.Add(new Point(x.Item2, y.Item2));
        }
        return result;
      }

      /// <summary>
      /// Ends are already rounded to whole pixels, so "same" here means exactly equal, and a
      /// two-point line is always horizontal or vertical.
      /// </summary>
      private bool IsSamePosition(Tuple<double, double> tuple) { return Math.Abs(tuple.Item1 - tuple.Item2) < 1; }

      private Tuple<double, double> Calculate(double pos1, double size1, double pos2, double size2, bool center = false) {
        Tuple<double, double> result;

        // Items less than a pixel apart, or a forced centre, connect centre to centre. Otherwise
        // the line runs from the facing edges. Example: 0..50 against 100..140 gives (50, 100).
        if (Math.Abs(pos1 - pos2) < 1 | center)
          result = new Tuple<double, double>(pos1 + size1 / 2, pos2 + size2 / 2);
        else if (pos1 + size1 < pos2)
          result = new Tuple<double, double>(pos1 + size1, pos2);
        else
          result = new Tuple<double, double>(pos1, pos2 + size2);

        return new Tuple<double, double>(Math.Round(result.Item1), Math.Round(result.Item2));
      }

      private Point GetPosition(FrameworkUIElement2 element) {
        int column = (int)element.GetValue(KDiagram.ColumnProperty);
        int row = (int)element.GetValue(KDiagram.RowProperty);

        // A column or row missing from the maps falls back to 0.
        return new Point(kDiag.posChildX.ContainsKey(column) ? kDiag.posChildX[column] : 0, kDiag.posChildY.ContainsKey(row) ? kDiag.posChildY[row] : 0);

      }
    }

    #region Line - Get Elements
    /// <summary>
    /// An element given directly is returned even when it is not a child of this panel.
    /// </summary>
    private FrameworkUIElement2 FindNodeElement(object node) {
      if (node == null) return null;

      if (node is FrameworkUIElement2) return (FrameworkUIElement2)node;

      //Still return if its a found name for some other alternative flow chart looks
      String strNode = node as String;

      // A string is matched against child Names. Any other object is matched by reference against
      // child DataContext values. The first match wins.
      if (strNode != null) {
        foreach (FrameworkUIElement2 item in InternalChildren) {
          if (item != node) {
            FrameworkUIElement itemU = item as FrameworkUIElement;

            if (itemU != null && itemU.Name == strNode) {
              return item;
            }
          }
        }
      } else {
        foreach (FrameworkUIElement2 item in InternalChildren) {
          if (item != node) {
            FrameworkUIElement itemU = item as FrameworkUIElement;

            if (itemU != null && itemU.DataContext == node) {
              return item;
            }
          }
        }
      }
      return null;
    }

    private IEnumerable<FrameworkUIElement2> FindNodeElements(object node) {

      // A string is not taken as a collection here, because it is IEnumerable<char>. Collections
      // of value types are not IEnumerable<object> either, so they are looked up as one single
      // node. Entries that match nothing are skipped.
      IEnumerable<object> multiNode = node as IEnumerable<object>; //for many-to-one relationships

      if (multiNode != null) {
        foreach (var item in multiNode) {
          FrameworkUIElement2 multiNodeElement = FindNodeElement(item);
          if (multiNodeElement != null)
            yield return multiNodeElement;
        }

      } else {
        FrameworkUIElement2 nodeElement = FindNodeElement(node);
        if (nodeElement != null)
          yield return nodeElement;
      }
    }
    #endregion Line

    #region Line - Rendering
    /// <summary>
    /// When overridden in a derived class, participates in rendering operations that are 
    /// directed by the layout system. The rendering instructions for this element are not 
    /// used directly when this method is invoked, and are instead preserved for later 
    /// asynchronous use by layout and drawing.
    /// </summary>
    /// 
    /// <param name="dc">The drawing instructions for a specific element. This 
    /// context is provided to the layout system.</param>
    protected override void OnRender(DrawingContext dc) {

      base.OnRender(dc);

      Pen pen = new Pen(LineBrush, Thickness);

      // Half the pen width shifts the guidelines so that lines snap to device pixels instead of
      // blurring across two.
      double thickness = Thickness / 2;

      foreach (FrameworkUIElement2 item in InternalChildren) {

        object node = GetNode(item); //Find the nodes the elements is connected to

        IEnumerable<FrameworkUIElement2> nodeElements = FindNodeElements(node); // Find the UI for these nodes 

        if (nodeElements.Count() == 0)
          continue; //no node has been set... continue with the next item


        List<Rect> lines = new List<Rect>();

        foreach (FrameworkUIElement2 nodeElement in nodeElements) {

          // A line is drawn only when both ends are visible.
          if (nodeElement.IsVisible && item.IsVisible) {

            ObjectDefinitionHelper me = new ObjectDefinitionHelper(this, nodeElement);
            ObjectDefinitionHelper connectTo = new ObjectDefinitionHelper(this, item);

            List<Point> itemPos = me.GetLines(connectTo);

            if (itemPos.Count >= 2) {
              Point p1 = itemPos[0];
              for (int i = 1; i < itemPos.Count; i++) {
                // Storing a segment as a Rect normalises its corners. TopLeft to BottomRight still
                // gives the same segment, because every segment is horizontal or vertical.
                lines.Add(new Rect(p1, itemPos[i]));
                p1 = itemPos[i];
              }
            }
          }
        }

        // One guideline set covers the bounding box of all of this item's segments. It is popped
        // after drawing so it does not carry over to the next item.
        if (lines.Count > 0) { 
          GuidelineSet set = new GuidelineSet();
          set.GuidelinesX.Add(lines.Min(x => x.Left) + thickness);
          set.GuidelinesX.Add(lines.Max(x => x.Right) + thickness);
          set.GuidelinesY.Add(lines.Min(x => x.Top) + thickness);
          set.GuidelinesY.Add(lines.Max(x => x.Bottom) + thickness);
          dc.PushGuidelineSet(set);

          foreach (Rect line in lines) {
            dc.DrawLine(pen, line.TopLeft, line.BottomRight);
          }

          dc.Pop();
        }
      }
    }

    #endregion Line Rendering

    #region Methods
    protected override Size MeasureOverride(Size availableSize) {

      columnsMaxSize.Clear();
      rowsMaxSize.Clear();

      foreach (FrameworkUIElement2 item in InternalChildren) {
        // Children are measured with unlimited space so they report their natural size. Invisible
        // children are not measured, but the loop below still uses their row and column.
        if (item.IsVisible)
          item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      }

      foreach (FrameworkUIElement2 item in InternalChildren) {

        int row = GetRow(item);
        int column = GetColumn(item);
        Size d = item.DesiredSize;

        // A column is as wide as its widest child, and a row as tall as its tallest child.
        if (columnsMaxSize.ContainsKey(column))
          columnsMaxSize[column] = Math.Max(d.Width, columnsMaxSize[column]);
        else
          columnsMaxSize.Add(column, d.Width);

        if (rowsMaxSize.ContainsKey(row))
          rowsMaxSize[row] = Math.Max(d.Height, rowsMaxSize[row]);
        else
          rowsMaxSize.Add(row, d.Height);
      }
      double width = CalculateMeasureLenght(columnsMaxSize, availableSize.Width);
      double height = CalculateMeasureLenght(rowsMaxSize, availableSize.Height);
      return new Size(width, height);
    }

    private double CalculateMeasureLenght(Dictionary<int, double> dict, double length) {
      double combinedWidthForColumns = dict.Sum(x => x.Value);                //All
      // The count minus one is floored at zero, so an empty map yields 0 and not a negative gap.
      // Example: 50 + 70 + 80 + 2 × 10 = 220, capped at the available length.
      double widthtColumns = Math.Max(dict.Count - 1, 0) * ThicknessLength;   //Only margins
      return Math.Min(combinedWidthForColumns + widthtColumns, length);
    }

    /// <summary>
    /// When overridden in a derived class, positions child elements and determines a
    /// size for a <see cref="T:System.Windows.FrameworkElement"></see> derived class.
    /// </summary>
    /// <param name="finalSize">The final area within the parent that this object
    /// should use to arrange itself and its children.</param>
    /// <returns>The actual size that is used after the element is arranged in layout.</returns>
    protected override Size ArrangeOverride(Size finalSize) {
      Size size = ArrangeAllChildren(finalSize);
      // The lines depend on positions computed during arrange, so every arrange forces a redraw.
      InvalidateVisual();

      return size;
    } 
    #endregion Method Overrides
  }
}
