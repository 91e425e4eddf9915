/*
 * Shows a results grid of seven columns, each with one row per age level from 1 to
 * PoziomWiekowyKORP.COUNT, where a click selects one level per column. Selection is stored only in
 * each cell's background brush: grey means checked and white means unchecked. A per-column ND
 * border marks a column as not available; while it is shown, clicks on that column are ignored.
 * Before any change is applied, OnWynikiClick is raised with the column and level, and a listener
 * can set Cancel to stop it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

using CSharpClasses;
using CSharpClasses.Controls;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;

namespace BridaZa.DataGov.KORP.Elementy
{
    /// <summary>
    /// Kolumna is 1 to 7; PoziomWieku is the clicked level, or 0 when column 7's cross asks to
    /// clear the column.
    /// </summary>
    public class KORPPREP_WynikiClickEventArgs : System.ComponentModel.CancelEventArgs
    {
        public readonly int Kolumna;
        public readonly int PoziomWieku;

        public KORPPREP_WynikiClickEventArgs(int kolumna, int poziomWieku)
        {
            Kolumna = kolumna;
            PoziomWieku = poziomWieku;
        }
    }

    public partial class KORP_PRE_P_Wyniki : UserControl
    {
        public static DependencyProperty IsReadOnlyDependencyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(KORP_PRE_P_Wyniki), new PropertyMetadata(false));

        /// <summary>
        /// The checked colour; cells count as unchecked only while their background is
        /// Brushes.White.
        /// </summary>
        private static SolidColorBrush PreAgeSelect = new SolidColorBrush(Color.FromArgb(255, 160, 160, 160)); 

        public event EventHandler<KORPPREP_WynikiClickEventArgs> OnWynikiClick;

        /// <summary>
        /// Indexed [column - 1, level - 1]; column 7 holds null for levels below 8 because those
        /// cells are never created.
        /// </summary>
        private Border[,] _arrWynikiButtons = new Border[7, PoziomWiekowyKORP.COUNT];
        /// <summary>
        /// One ND border per column; Visible means the column is unavailable.
        /// </summary>
        private Border[] _arrND;

        public KORP_PRE_P_Wyniki()
        {
            InitializeComponent();
            CreateWynikiButtons();
            _arrND = new Border[7] { borderND1, borderND2, borderND3, borderND4, borderND5, borderND6, borderND7};
        }

        /// <summary>
        /// Checks run in order: read-only, left button, column available, cell not already checked.
        /// Only then is the event raised, so clicking the selected cell raises nothing.
        /// </summary>
        private void WynikiButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadOnly)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Tag holds (column, level), set in CreateWynikiButtons.
                Tuple<int, int> buttonInfo = (Tuple<int, int>)(sender as Border).Tag;
                if (!GetKolumnaDostepna(buttonInfo.Item1))
                {
                    return;
                }

                if (GetButtonChecked(buttonInfo.Item1, buttonInfo.Item2))
                { 
                    return;
                }

                if (OnWynikiClick != null)
                {
                    KORPPREP_WynikiClickEventArgs args = new KORPPREP_WynikiClickEventArgs(buttonInfo.Item1, buttonInfo.Item2);
                    OnWynikiClick(this, args);
                    if (args.Cancel)
                    {
                        return;
                    }
                }
                UstawPoziom(buttonInfo.Item1, buttonInfo.Item2);
            }
        }

        private void Sfera7Cross_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadOnly)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!GetKolumnaDostepna(7))
                {
                    return;
                }

                if (OnWynikiClick != null)
                {
                    KORPPREP_WynikiClickEventArgs args = new KORPPREP_WynikiClickEventArgs(7, 0);
                    OnWynikiClick(this, args);
                    if (args.Cancel)
                    {
                        return;
                    }
                }

                // Clears every level in column 7 but leaves its ND border as it is.
                WyczyscKolumne(7);
            }
        }

        public void CreateWynikiButtons()
        {
            for (int kolumna = 1; kolumna <= 7; kolumna++)
            {
                for (int poziom = 1; poziom <= PoziomWiekowyKORP.COUNT; poziom++)
                {
                    // Column 7 only gets cells from level 8 upward.
                    if (kolumna == 7 && poziom < 8)
                    {
                        _arrWynikiButtons[kolumna - 1, poziom - 1] = null;
                        continue;
                    }

                    Border button = new Border();
                    Grid.SetColumn(button, kolumna);
                    // Higher levels sit higher in the grid: level 1 goes to row 13 and level 8 to
                    // row 6.
                    Grid.SetRow(button, 14 - poziom);
                    button.Background = Brushes.White;

                    // Inserted at index 0 so the cells are drawn beneath the children declared in
                    // the markup.
                    bigGrid.Children.Insert(0, button);
                    button.PreviewMouseDown += WynikiButton_PreviewMouseDown;

                    button.Tag = Tuple.Create<int, int>(kolumna, poziom);
                    _arrWynikiButtons[kolumna - 1, poziom - 1] = button;
                }
            }
        }

        private void SetButtonChecked(int kolumna, int poziomWiekowy, bool check)
        {
            // Positions without a cell are skipped silently.
            Border button = _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1];
            if (button == null)
            {
                return;
            }

            Brush newColor = check ? PreAgeSelect : Brushes.White;
            if (button.Background != newColor)
            {
                button.Background = newColor;
            }
        }

        private bool GetButtonChecked(int kolumna, int poziomWiekowy)
        {
            Border button = _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1];
            if (button == null)
            {
                return false;
            }

            // Any background other than white counts as checked.
            return button.Background != Brushes.White;
        }

        private bool GetButtonExists(int kolumna, int poziomWiekowy)
        {
            return _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1] != null;
        }

        public void WyczyscKolumne(int kolumna)
        {
            for (int poziom = 1; poziom <= PoziomWiekowyKORP.COUNT; poziom++)
            {
                SetButtonChecked(kolumna, poziom, false);
            }
        }

        /// <summary>
        /// The column is available while its ND border is collapsed.
        /// </summary>
        public bool GetKolumnaDostepna(int kolumna)
        {
            return _arrND[kolumna - 1].Visibility == Visibility.Collapsed;
        }

        /// <summary>
        /// Checks only the given level and clears the rest of the column. For example,
        /// UstawPoziom(3, 5) leaves level 5 grey in column 3. Passing -1 clears the whole column
        /// and shows ND; any other value hides ND, so passing 0 clears the column and keeps it
        /// available. In column 7, a level below 8 checks nothing.
        /// </summary>
        public void UstawPoziom(int kolumna, int poziomWiekowy)
        {
            for (int i = 1; i <= PoziomWiekowyKORP.COUNT; i++)
            {
                SetButtonChecked(kolumna, i, i == poziomWiekowy);
            }

            if (poziomWiekowy == -1)
            {
                _arrND[kolumna - 1].Visibility = Visibility.Visible;
            }
            else
            {
                _arrND[kolumna - 1].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the lowest checked level, or 0 when nothing is checked, which is also the result
        /// for a column marked ND.
        /// </summary>
        public int PodajPoziom(int kolumna)
        {
            for (int poziomWiekowy = 1; poziomWiekowy <= PoziomWiekowyKORP.COUNT; poziomWiekowy++)
            {
                if (GetButtonChecked(kolumna, poziomWiekowy))
                {
                    return poziomWiekowy;
                }
            }

            return 0;
        }

        public bool IsReadOnly
        {
            // Backed by a dependency property that defaults to false, so it can be bound from
            // markup.
            get { return (bool)GetValue(IsReadOnlyDependencyProperty); }
            set { SetValue(IsReadOnlyDependencyProperty, value); }
        }
    }
}
