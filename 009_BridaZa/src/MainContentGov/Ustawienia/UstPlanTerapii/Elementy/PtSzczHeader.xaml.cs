/*
 * Code-behind for the therapy-plan grid pieces: three plain header controls, two trial cell
 * controls with identical logic, and a bool-to-Visibility converter. Each cell control exposes
 * ShowButton and BottomBorder as change-notifying properties. Each one raises its inner button's
 * click as ButtonClick, with the control itself as the argument, and lets IPtSzczProba callers
 * read and set its WPF DataContext.
 */
using CSharpClasses.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.UstPlanTerapii.Elementy
{
    /// <summary>
    /// Logika interakcji dla klasy PtSzczHeader.xaml
    /// </summary>
    public partial class PtSzczHeader : UserControl
    {
        public PtSzczHeader()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Logika interakcji dla klasy PtSzczHeaderCorner.xaml
    /// </summary>
    public partial class PtSzczHeaderCorner : UserControl
    {
        public PtSzczHeaderCorner()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Logika interakcji dla klasy PtSzczHeaderRow.xaml
    /// </summary>
    public partial class PtSzczHeaderRow : UserControl
    {
        public PtSzczHeaderRow()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Logika interakcji dla klasy PtSzczProbaOnlyBt.xaml
    /// </summary>
    public partial class PtSzczProbaOnlyBt : UserControl, IPtSzczProba, INotifyPropertyChanged
    {
        public PtSzczProbaOnlyBt()
        {
            // Set before InitializeComponent so the button starts visible; the field moves from
            // its default false to true, and no handler is subscribed yet to receive the
            // notification.
            ShowButton = true;

            InitializeComponent();
        }
        /// <summary>
        /// Właściowść wskazująca czy wyświetlać dolny border pola
        /// </summary>
        public bool BottomBorder
        {
            // The state is read from the border itself, not from a field: with
            // Left,Top,Right,Bottom of 1,1,2,1 this gives true, and with 1,1,2,2 it gives false.
            get { return border.BorderThickness.Bottom < border.BorderThickness.Right; }
            set
            {
                if (BottomBorder == value) return;
                // Only the bottom edge changes: true sets it to 1, and false copies the right
                // edge, so with a right edge of 2 the bottom goes 2 to 1 and back to 2.
                border.BorderThickness = new Thickness(border.BorderThickness.Left, border.BorderThickness.Top,
                    border.BorderThickness.Right, value ? 1 : border.BorderThickness.Right);
                OnPropertyChanged("BottomBorder");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Fires only when something is subscribed, and passes this control rather than the
            // inner button.
            if (ButtonClick != null)
                ButtonClick(this);
        }

        public event SimpleEventHandler ButtonClick;

        private bool showButton;
        public bool ShowButton
        {
            get { return showButton; }
            set
            {
                if (showButton == value) return;
                showButton = value;
                OnPropertyChanged("ShowButton");
            }
        }

        /// <summary>
        /// Explicit implementation, so code holding only IPtSzczProba can get and set the control's
        /// own DataContext.
        /// </summary>
        object IPtSzczProba.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that a handler removed between the check and the call cannot
            // cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Logika interakcji dla klasy PtSzczProba.xaml
    /// </summary>
    public partial class PtSzczProba : UserControl, IPtSzczProba, INotifyPropertyChanged
    {
        public PtSzczProba()
        {
            ShowButton = true;

            InitializeComponent();
        }
        /// <summary>
        /// Właściowść wskazująca czy wyświetlać dolny border pola
        /// </summary>
        public bool BottomBorder
        {
            // Same rule as in PtSzczProbaOnlyBt: true while the bottom edge is thinner than the
            // right edge.
            get { return border.BorderThickness.Bottom < border.BorderThickness.Right; }
            set
            {
                if (BottomBorder == value) return;
                border.BorderThickness = new Thickness(border.BorderThickness.Left, border.BorderThickness.Top,
                    border.BorderThickness.Right, value ? 1 : border.BorderThickness.Right);
                OnPropertyChanged("BottomBorder");
            }
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(this);
        }

        public event SimpleEventHandler ButtonClick;

        private bool showButton;
        public bool ShowButton
        {
            get { return showButton; }
            set
            {
                if (showButton == value) return;
                showButton = value;
                OnPropertyChanged("ShowButton");
            }
        }

        object IPtSzczProba.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One-way converter; value must be a bool, or the cast throws InvalidCastException.
    /// </summary>
    class EventToCollapsedVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-null parameter inverts the input: true gives Visible without a parameter and
            // Collapsed with one. Hidden is never returned.
            return (parameter == null ? (bool)value : !(bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so a binding that writes to its source throws
            // here.
            throw new NotSupportedException();
        }
    }
}
