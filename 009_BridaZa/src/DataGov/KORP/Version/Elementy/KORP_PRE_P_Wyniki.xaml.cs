using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using System.Windows.Input;
using System.Windows.Media;

namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// This mirrors the layout in CreateWynikiButtons. For example, "3" gives row 11. Null or
    /// non-numeric input gives 0.
    /// </summary>
    public class WiekRowBackgroudConverter : System.Windows.Data.IValueConverter
    {

        object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return 0;
            int i;
            if (!int.TryParse(value.ToString(), out i)) return 0;
            // Level i sits in grid row 14 - i, so level 1 is row 13 at the bottom and level 13 is
            // row 1 at the top. Row 0 is the header.
            return 14 - i;
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Аргументы события клик
    /// </summary>
    public class KORPPREP_WynikiClickEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Kolumna runs 1 to 7 and PoziomWieku runs 1 to 13. A click on the column 7 cross sends
        /// level 0. Setting Cancel in a handler stops the change.
        /// </summary>
        public readonly int Kolumna;
        public readonly int PoziomWieku;

        public KORPPREP_WynikiClickEventArgs(int kolumna, int poziomWieku)
        {
            Kolumna = kolumna;
            PoziomWieku = poziomWieku;
        }
    }

    /// <summary>
    /// Логика взаимодействия для KORP_PRE_P_Wyniki.xaml
    /// </summary>
    public partial class KORP_PRE_P_Wyniki : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Indexed as [column - 1, level - 1]. In column 7, levels 1 to 7 have no cell and stay
        /// null.
        /// </summary>
        Border[,] _arrWynikiButtons =  new Border[7, 13];
        Border[] _arrND;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public KORP_PRE_P_Wyniki()
        {
            InitializeComponent();

            CreateWynikiButtons();
            // borderND1 to borderND7 become indexes 0 to 6, and a visible border marks its column
            // not applicable.
            _arrND = new Border[] {borderND1, borderND2, borderND3, 
                                   borderND4, borderND5, borderND6, borderND7};
        }

        #region Wyniki
        /// <summary>
        /// Событие - нажатие на поле для выставления возраста
        /// </summary>
        public event EventHandler<KORPPREP_WynikiClickEventArgs> OnWynikiClick;

        /// <summary>
        /// Ф-я обработки события нажатия на кнопку для выбора возрастного уровня ребенка
        /// </summary>
        private void WynikiButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //<----- обработчик нажатия на кнопку-местоположение нового возраста
            if (IsReadOnly) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The tag holds (column, level) as set in CreateWynikiButtons.
                Tuple<int, int> kp = (Tuple<int, int>)(((Border)sender).Tag);
                if (!GetKolumnaDostepna(kp.Item1)) return;
                // Clicking the level that is already selected does nothing and raises no event.
                if (GetButtonChecked(kp.Item1, kp.Item2)) return;
                // <-- Обработка события если подписаны
                if(OnWynikiClick !=null)
                {
                    KORPPREP_WynikiClickEventArgs we = new KORPPREP_WynikiClickEventArgs(kp.Item1, kp.Item2);
                    OnWynikiClick(this, we);
                    if (we.Cancel) return;
                }
                // Обработка события если подписаны -->
                UstawPoziom(kp.Item1, kp.Item2);

            }
        }
        /// <summary>
        /// Создаёт кнопки для выбора возрастного уровня ребенка
        /// </summary>
        public void CreateWynikiButtons()
        {
            for (int k = 1; k <= 7; k++)
            {
                for (int i = 1; i <= 13; i++)
                {
                    // Column 7 has only levels 8 to 13. Its lower rows are covered by the cross
                    // border, which clears the column.
                    if (k == 7 && i < 8)
                    {
                        _arrWynikiButtons[k - 1, i - 1] = null;
                        continue;
                    }
                    Border b = new Border();

                    Grid.SetColumn(b, k);
                    Grid.SetRow(b, 14 - i);
                    // A white background at zero opacity is invisible but still takes mouse
                    // clicks.
                    b.Background = Brushes.White;
                    b.Opacity = 0;
                    b.Cursor = Cursors.Hand;// Курсор указатель при наведении
                    // Index 1 puts each cell behind the cross border and the n/d borders, so a
                    // visible n/d border covers and blocks its column.
                    bigGrid.Children.Insert(1, b);
                    // Кнопочка выбора достижения у кроху
                    b.PreviewMouseDown += new MouseButtonEventHandler(WynikiButton_PreviewMouseDown);

                    // Tag = столбец, строка
                    b.Tag = Tuple.Create(k, i);
                    _arrWynikiButtons[k - 1, i - 1] = b;
                }
            }
        }

        /// <summary>
        /// Устанавливает значение кнопки выбора возрастного уровня ребенка
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <param name="poziomWiekowy">Выбранное значение возраста</param>
        /// <param name="check">Статус значения</param>
        private void SetButtonChecked(int kolumna, int poziomWiekowy, bool check)
        {
            // An out-of-range column or level throws rather than being ignored.
            Border b = _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1];
            if (b == null) return;
            
            // The checked state is read back by comparing the background with this resource, so
            // both places must use the same key.
            Brush bChecked = (Brush)Application.Current.TryFindResource(@"ColorPositive");
            Brush bUnChecked = Brushes.White;
            Brush brushToCheck = check ? bChecked : bUnChecked;
            if (b.Background != brushToCheck)
            {
                if (check) b.SetResourceReference(Border.BackgroundProperty, @"ColorPositive");
                else b.Background = bUnChecked;
                b.Opacity = check ? 1 : 0;
            }
            
        }

        /// <summary>
        /// Возвращает состояние кнопки выбора возрастного уровня ребенка
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <param name="poziomWiekowy">Выбранное значение возраста</param>
        /// <returns></returns>
        private bool GetButtonChecked(int kolumna, int poziomWiekowy)
        {
            Border b = _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1];
            if (b == null) return false;
            return (b.Background == (Brush)Application.Current.TryFindResource(@"ColorPositive"));
        }

        /// <summary>
        /// Выполняет проверку существования на указанной в параметрах позиции кнопки выбора возрастного уровня ребенка
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <param name="poziomWiekowy">Выбранное значение возраста</param>
        /// <returns></returns>
        private bool GetButtonExists(int kolumna, int poziomWiekowy)
        {
            return _arrWynikiButtons[kolumna - 1, poziomWiekowy - 1] != null;
        }

        /// <summary>
        /// Очищает значения кнопок выбора из выбранной колонки
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        public void WyczyscKolumne(int kolumna)
        {
            for (int i = 1; i <= 13; i++)
                SetButtonChecked(kolumna, i, false);
        }

        /// <summary>
        /// Получает состояние возможности доступа к заполнению за ребенка столбца
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <returns>Возможность заполнения</returns>
        public bool GetKolumnaDostepna(int kolumna)
        {
            // A column is editable only while its n/d border is collapsed.
            return _arrND[kolumna-1].Visibility == Visibility.Collapsed;
        }

        /// <summary>
        /// Устанавливает заполнение поля колонки возрастным уровнем ребенка
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <param name="poziomWiekowy">Возрастной уровень ребенка</param>
        public void UstawPoziom(int kolumna, int poziomWiekowy)
        {
            // Every other level is cleared, so at most one cell per column is checked.
            for (int i = 1; i <= 13; i++)
                SetButtonChecked(kolumna, i, i == poziomWiekowy);
            // A level of -1 selects nothing and marks the column n/d. Any other value, including
            // 0, clears n/d.
            if (poziomWiekowy == -1) //Ну связь с Н/Д
                _arrND[kolumna - 1].Visibility = Visibility.Visible;
            else
                _arrND[kolumna - 1].Visibility = Visibility.Collapsed; 
        }

        /// <summary>
        /// Возвращает заполнение колонки возрастным уровнем ребенака
        /// </summary>
        /// <param name="kolumna">Номер колонки поля (нумерация начинается с 1)</param>
        /// <returns>Возрастной уровень ребенка</returns>
        public int PodajPoziom(int kolumna)
        {
            for (int i = 1; i <= 13; i++)
                if (GetButtonChecked(kolumna, i)) return i;
            // 0 means nothing is selected. An n/d column also returns 0, so read n/d from
            // GetKolumnaDostepna.
            return 0;
        }

        #endregion

        /// <summary>
        /// Логика для обработки клика по Н/Д
        /// </summary>
        private void Sfera7Cross_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //<--- обработчик события N/Д (нажатие на крестик)
            if (IsReadOnly) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Level 0 in the event means "clear column 7" rather than a level.
                if (!GetKolumnaDostepna(7)) return;
                // <-- Обработка события если подписаны
                if (OnWynikiClick != null)
                {
                    KORPPREP_WynikiClickEventArgs we = new KORPPREP_WynikiClickEventArgs(7, 0);
                    OnWynikiClick(this, we);
                    if (we.Cancel) return;
                }
                // Обработка события если подписаны -->
                WyczyscKolumne(7);

            }
        }

        private BadanieKORP badanieKORP;
        /// <summary>
        /// Данные исследования
        /// </summary>
        public BadanieKORP BadanieKORP
        {
            get { return badanieKORP; }
            set
            {
                if (Equals(badanieKORP, value)) return;
                badanieKORP = value;
                OnPropertyChanged(nameof(BadanieKORP));
            }
        }

        /// <summary>
        /// This blocks only mouse clicks. UstawPoziom and WyczyscKolumne still change the grid when
        /// called from code.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyDependencyProperty); }
            set
            {
                if (IsReadOnly == value) return;
                SetValue(IsReadOnlyDependencyProperty, value);
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public static DependencyProperty IsReadOnlyDependencyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool),
                                        typeof(KORP_PRE_P_Wyniki),  new PropertyMetadata(false));                             
    }
}
