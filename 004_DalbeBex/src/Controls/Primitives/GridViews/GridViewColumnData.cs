using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Primitives.GridViews
{
    /// <summary>
    /// Describes one grid column: its header, name, width, and whether it can be sorted or resized.
    /// </summary>
    public class GridViewColumnData : BindableBase
    {
        /// <summary>
        /// Ikona kolumny.
        /// </summary>
        public string Icon
        {
            set { if (string.Equals(_headerIcon, value, System.StringComparison.Ordinal)) return; SetProperty(ref _headerIcon, value, "Icon"); }
            get => _headerIcon;
        }
        private string _headerIcon;

        /// <summary>
        /// Tekst opisu kolumny.
        /// </summary>
        public string HeaderText { set { if (string.Equals(_headerText, value, System.StringComparison.Ordinal)) return; SetProperty(ref _headerText, value, "HeaderText"); } get => _headerText; }
        private string _headerText;

        /// <summary>
        /// Kontener opisu kolumny (da się podpina do tego nadpisanie ToString())
        /// </summary>
        public object Header { set { if(Equals(_header, value)) return; SetProperty(ref _header, value); RaisePropertyChanged("ColumnName"); } get => _header; }
        private object _header;

        /// <summary>
        /// Nazwa kolumny. Jeśli właściwośc nie została przypisana zwraca <see cref="Header"/>.ToString().
        /// </summary>
        public string ColumnName { set { if(string.Equals(_columnName, value, System.StringComparison.Ordinal)) return; SetProperty(ref _columnName, value); } get => (string.IsNullOrEmpty(_columnName)) ? Header.ToString() : _columnName; }
        private string _columnName;

        /// <summary>
        /// Szerokość kolumny.
        /// </summary>
        public int Width { set { if (_width == value) return; SetProperty(ref _width, value); } get => _width; }
        private int _width;

        /// <summary>
        /// Enum decydujący o tym jak interpretować szerokość kolumny.
        /// </summary>
        public GridUnitType GridUnitType { set { if (_gridUnitType == value) return; SetProperty(ref _gridUnitType, value); } get => _gridUnitType; }
        private GridUnitType _gridUnitType;

        /// <summary>
        /// Obiekt używany do sortowania kolumny.
        /// </summary>
        public IComparer<string> SortConverter { set { if (Equals(_sortConverter, value)) return; SetProperty(ref _sortConverter, value); } get => _sortConverter; }

        private IComparer<string> _sortConverter;

        /// <summary>
        /// flaga decydująca czy można sortować po tej kolumnie.
        /// </summary>
        public bool CanSort
        {
            // CanSort and CanResize both default to false, so each column has to allow them
            // explicitly.
            set { if (_canSort == value) return; SetProperty(ref _canSort, value); }
            get => _canSort;
        }
        private bool _canSort;

        /// <summary>
        /// Flaga decydująca czy można zmienić szerokość tej kolumny.
        /// </summary>
        public bool CanResize
        {
            set { if (_canResize == value) return; SetProperty(ref _canResize, value); }
            get => _canResize;
        }
        private bool _canResize;
    }
}
