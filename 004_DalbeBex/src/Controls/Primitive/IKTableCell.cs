/*
 * Describes one table cell: its zero-based position, how many columns and rows it spans, its
 * content, optional sizes and group identifiers. Every setter raises PropertyChanged through
 * OnPropertyChanged only when the new value really differs from the stored one. IKTableCell
 * exposes just position, spans, content and change notification, so code holding the interface
 * cannot reach sizes or groups.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DalbeBex.Controls.Primitive
{
    public class KTableCell : IKTableCell
    {
        public int Row { set { if (row == value) return; row = value; OnPropertyChanged("Row"); } get => row; }
        private int row;

        /// <summary>
        /// Numer kolumny posortowany od 0.
        /// </summary>
        public int Column { set { if (column == value) return; column = value; OnPropertyChanged("Column"); } get => column; }
        private int column;

        /// <summary>
        /// Kolumna ilości rozciąganych kolumn, większa niż 0.
        /// </summary>
        public int ColumnSpan { set { if (columnSpan == value) return; columnSpan = value; OnPropertyChanged("ColumnSpan");  } get => columnSpan; }
        private int columnSpan;

        /// <summary>
        /// Ilość rozciąganych wierszy, większa niż 0.
        /// </summary>
        public int RowSpan { set { if (rowSpan == value) return; rowSpan = value; OnPropertyChanged("RowSpan"); } get => rowSpan; }
        private int rowSpan;

        /// <summary>
        /// Zawartość komórki.
        /// </summary>
        public object Content { set { if (Equals(content, value)) return; content = value; OnPropertyChanged("Content"); } get => content; }
        /// <summary>
        /// Content is compared with object.Equals, so assigning a new object that is equal to the
        /// old one raises no event.
        /// </summary>
        private object content;

        /// <summary>
        /// Maksymalna szerokość komórki.
        /// </summary>
        public double MaxWidth { set { if (maxWidth == value) return; maxWidth = value; OnPropertyChanged("MaxWidth"); } get => maxWidth; }
        /// <summary>
        /// Defaults to positive infinity, leaving no upper bound until a value is set.
        /// </summary>
        private double maxWidth = double.PositiveInfinity;

        /// <summary>
        /// Minimalna szerokość komórki.
        /// </summary>
        public double MinWidth { set { if (minWidth == value) return; minWidth = value; OnPropertyChanged("MinWidth"); } get => minWidth; }
        /// <summary>
        /// Defaults to negative infinity, leaving no lower bound until a value is set.
        /// </summary>
        private double minWidth = double.NegativeInfinity;

        /// <summary>
        /// Null means no explicit width; null and a set GridLength compare as different, while two
        /// GridLengths compare as equal when their unit and value match.
        /// </summary>
        public GridLength? Width { set { if (width == value) return; width = value; OnPropertyChanged("Width"); } get => width; }
        private GridLength? width;

        public GridLength? Height { set { if (height == value) return; height = value; OnPropertyChanged("Height"); } get => height; }
        private GridLength? height;

        /// <summary>
        /// Identyfikator grupy kolumn
        /// </summary>
        public string ColumnGroup
        {
            // Ordinal comparison, so identifiers that differ only in case count as a change and
            // raise the event.
            set { if (string.Equals(columnGroup, value, System.StringComparison.Ordinal)) return; columnGroup = value; OnPropertyChanged("ColumnGroup"); }
            get => columnGroup;
        }
        private string columnGroup;

        /// <summary>
        /// Identyfikator grupy wierszy.
        /// </summary>
        public string RowGroup { set { if (string.Equals(rowGroup, value, System.StringComparison.Ordinal)) return; rowGroup = value; OnPropertyChanged("RowGroup"); }  get => rowGroup; }
        private string rowGroup;
        
        /// <summary>
        /// Takes the column before the row. Both spans start at 1, and the events raised here reach
        /// no subscriber because none can be attached yet.
        /// </summary>
        public KTableCell(int column, int row, object content)
        {
            Row = row;
            Column = column;
            Content = content;
            ColumnSpan = 1;
            RowSpan = 1;
        }

        /// <summary>
        /// Runs the three-argument constructor first and only then checks the spans, so new
        /// KTableCell(2, 0, 0, 1, x) throws ArgumentException for columnSpan. The ColumnSpan and
        /// RowSpan setters themselves accept any value.
        /// </summary>
        public KTableCell(int column, int row, int columnSpan, int rowSpan, object content) : this(column, row, content)
        {
            if (columnSpan < 1) throw new ArgumentException(string.Format("{0} nie może być mniejsze niż 1 dla parametru {1}", columnSpan, nameof(columnSpan)), nameof(columnSpan));
            if (rowSpan < 1) throw new ArgumentException(string.Format("{0} nie może być mniejsze niż 1 dla parametru {1}", rowSpan, nameof(rowSpan)), nameof(rowSpan));

            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
        }

        /// <summary>
        /// Gives, for example, KTableCell (Row: 1, Column: 2, SpanRow: 1, ColumnSpan: 3, GroupId:
        /// A_x_B); null groups leave just _x_.
        /// </summary>
        public override string ToString() => $"{nameof(KTableCell)} (Row: {Row}, Column: {Column}, SpanRow: {RowSpan}, ColumnSpan: {ColumnSpan}, GroupId: {ColumnGroup}_x_{RowGroup})";

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can raise PropertyChanged for a property name without changing
        /// any value.
        /// </summary>
        public void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public interface IKTableCell : INotifyPropertyChanged
    {
        /// <summary>
        /// Numer wiersza posortowany od 0.
        /// </summary>
        int Row { set; get; }

        /// <summary>
        /// Numer kolumny posortowany od 0.
        /// </summary>
        int Column { set; get; }

        /// <summary>
        /// Kolumna ilości rozciąganych kolumn, większa niż 0.
        /// </summary>
        int ColumnSpan { set; get; }

        /// <summary>
        /// Ilość rozciąganych wierszy, większa niż 0.
        /// </summary>
        int RowSpan { set; get; }

        /// <summary>
        /// Zawartość komórki.
        /// </summary>
        object Content { set; get; }
    }
}
