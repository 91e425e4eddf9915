/*
 * A text field with a popup that lists the rows of a DataView in a grid named fields. The view
 * given through DataView is handed straight to that grid as its items. Picking a row in the grid
 * exposes it as SelectedRowView. Each time the text field's popup opens, the grid's selection is
 * cleared so a fresh choice can be made. PopupIsOpen reads and writes the inner text field's
 * state, and the other properties store values and raise PropertyChanged for bindings.
 */
namespace CSharpClasses.Controls
{
    using CSharpClasses.Controls.Interface;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for ExtendedTextBoxWithPopupNameOfUser.xaml
    /// </summary>
    public partial class ExtendedTextBoxWithPopupNameOfUser : UserControl, INotifyPropertyChanged, IExtendedTextBoxWithPopup
    {
        /// <summary>
        /// DataViewChange runs for bindings and SetValue too, so the grid always shows the current
        /// value.
        /// </summary>
        public static readonly DependencyProperty DataViewProperty = DependencyProperty.Register("DataView", typeof(System.Data.DataView), typeof(ExtendedTextBoxWithPopupNameOfUser),
                                                                                                    new FrameworkPropertyMetadata(DataViewChange));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ExtendedTextBoxWithPopupNameOfUser), new FrameworkPropertyMetadata(""));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ExtendedTextBoxWithPopupNameOfUser), new PropertyMetadata(false));

        /// <summary>
        /// The popup is disabled by default here.
        /// </summary>
        public static readonly DependencyProperty DisableShowPopupProperty = DependencyProperty.Register("DisableShowPopup", typeof(bool), typeof(ExtendedTextBoxWithPopupNameOfUser), new PropertyMetadata(true));

        public static readonly DependencyProperty MaxFontSizeProperty = DependencyProperty.Register("MaxFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupNameOfUser), new PropertyMetadata(32.0));
        public static readonly DependencyProperty MinFontSizeProperty = DependencyProperty.Register("MinFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupNameOfUser), new PropertyMetadata(1.0));
        public static readonly DependencyProperty DeltaFontSizeProperty = DependencyProperty.Register("DeltaFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupNameOfUser), new PropertyMetadata(1.0));

        /// <summary>
        /// Last row picked in the grid; only the selection handler sets it, and it is kept when the
        /// selection is cleared.
        /// </summary>
        private DataRowView selRowView;

        /// <summary>
        /// Initializes a new instance of the ExtendedTextBoxWithPopupNameOfUser class.
        /// </summary>
        public ExtendedTextBoxWithPopupNameOfUser()
        {
            this.DataContext = null;
            this.InitializeComponent();
            // The text field raises its own PropertyChanged; this control listens for PopupIsOpen
            // to reset the grid's selection.
            this.textField.PropertyChanged += textField_PopupVisibleChanged;
        }

        /// <summary>
        /// Gets or sets DataView
        /// </summary>
        public System.Data.DataView DataView
        {
            get
            {
                return this.GetValue(DataViewProperty) as System.Data.DataView;
            }

            set
            {
                if (object.Equals(this.DataView, value))
                {
                    return;
                }

                this.SetValue(DataViewProperty, value);
                this.OnPropertyChanged("DataView");
            }
        }

        /// <summary>
        /// Gets or sets Text
        /// </summary>
        public string Text
        {
            get
            {
                return (string)this.GetValue(TextProperty);
            }

            set
            {
                if (string.Equals(this.Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetValue(TextProperty, value);
                this.OnPropertyChanged("Text");
            }
        }

        public static void DataViewChange(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            ExtendedTextBoxWithPopupNameOfUser textFieldWithPopup = dp as ExtendedTextBoxWithPopupNameOfUser;

            if (null == textFieldWithPopup)
            {
                return;
            }

            // A value that is not a DataView, or null, leaves the grid with no items.
            textFieldWithPopup.fields.ItemsSource = e.NewValue as System.Data.DataView;
        }

        /// <summary>
        /// Occurs when PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public DataRowView SelectedRowView
        {
            get
            {
                return this.selRowView;
            }

            // Set only from fields_SelectedCellsChanged; PropertyChanged is raised only when the
            // row actually changes.
            private set
            {
                if (object.Equals(this.selRowView, value))
                {
                    return;
                }

                this.selRowView = value;
                this.OnPropertyChanged("SelectedRowView");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsOpen update
        /// </summary>
        public bool PopupIsOpen
        {
            // Holds no state of its own. PropertyChanged is raised only when the value is set
            // through this property, not when the text field opens or closes its popup by itself.
            get
            {
                return this.textField.PopupIsOpen;
            }

            set
            {
                if (this.textField.PopupIsOpen != value)
                {
                    this.textField.PopupIsOpen = value;
                    this.OnPropertyChanged("PopupIsOpen");
                }
            }
        }

        private void fields_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            System.Data.DataRowView item = (System.Data.DataRowView)this.fields.SelectedItem;

            // The selection is empty after textField_PopupVisibleChanged clears it; returning here
            // keeps the previous SelectedRowView.
            if (item == null)
            {
                return;
            }

            this.SelectedRowView = item;
        }

        private void OnPropertyChanged(string name)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Gets or sets IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)this.GetValue(IsReadOnlyProperty);
            }

            set
            {
                if (this.IsReadOnly == value)
                {
                    return;
                }

                this.SetValue(IsReadOnlyProperty, value);
                this.OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether DisableShowPopup
        /// </summary>
        public bool DisableShowPopup
        {
            get
            {
                return (bool)this.GetValue(DisableShowPopupProperty);
            }

            set
            {
                if (this.DisableShowPopup == value)
                {
                    return;
                }


                this.SetValue(DisableShowPopupProperty, value);
                this.OnPropertyChanged("DisableShowPopup");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double MaxFontSize
        {
            get
            {
                return (double)this.GetValue(MaxFontSizeProperty);
            }

            set
            {
                if (this.MaxFontSize == value)
                {
                    return;
                }


                this.SetValue(MaxFontSizeProperty, value);
                this.OnPropertyChanged("MaxFontSize");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double MinFontSize
        {
            get
            {
                return (double)this.GetValue(MinFontSizeProperty);
            }

            set
            {
                if (this.MinFontSize == value)
                {
                    return;
                }


                this.SetValue(MinFontSizeProperty, value);
                this.OnPropertyChanged("MinFontSize");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double DeltaFontSize
        {
            get
            {
                return (double)this.GetValue(DeltaFontSizeProperty);
            }

            set
            {
                if (this.DeltaFontSize == value)
                {
                    return;
                }

                this.SetValue(DeltaFontSizeProperty, value);
                this.OnPropertyChanged("DeltaFontSize");
            }
        }

        /// <summary>
        /// The field is returned as a TextBox, so its type derives from TextBox.
        /// </summary>
        public TextBox ToTextBox()
        {
            return this.textField;
        }

        private void textField_PopupVisibleChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PopupIsOpen")
            {
                // Only opening resets the selection; closing leaves it as it was.
                if (textField.PopupIsOpen == true)
                {
                    this.fields.SelectedItems.Clear();
                }
            }
        }
    }
}
