/*
 * A user control that edits a text value, PhoneResult, which binds two-way by default. When
 * OneCharWrite is true, each change of PhoneResult sets CanAddPhone and CanAddDeformance from the
 * text's length. Once the text grows past one character, focus moves to the next control. Buttons
 * inside a popup append their caption to the text of the popup's owning ExtendedTextBoxWithPopup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.ComponentModel;
using DalbeBex.Controls;
using DalbeBex.Controls.Navigation;
using DalbeBex.Controls.Visual;
using DalbeBex.Controls.Visual.TreeHelper;

namespace BridaZa.DataGov.KOLD.Letter.Elementy
{
    /// <summary>
    /// Logika interakcji dla klasy SekcjaLineField.xaml
    /// </summary>
    public partial class SekcjaLineField : UserControl, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Phone and OneCharWrite have no change callback; PhoneResult calls
        /// TextProperty_PropertyChanged on every change of its value.
        /// </summary>
        public static readonly DependencyProperty PhoneProperty = DependencyProperty.Register(nameof(Phone), typeof(string), typeof(SekcjaLineField), new PropertyMetadata("a"));
        public static readonly DependencyProperty OneCharWriteProperty = DependencyProperty.Register(nameof(OneCharWrite), typeof(bool), typeof(SekcjaLineField), new PropertyMetadata(false));
        public static readonly DependencyProperty PhoneResultProperty = DependencyProperty.Register(nameof(PhoneResult), typeof(string), typeof(SekcjaLineField), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, TextProperty_PropertyChanged));
        private bool canAddDeformance;
        /// <summary>
        /// These starting values match the empty-text state of the callback: a phone may be added
        /// and a deformance may not.
        /// </summary>
        private bool canAddPhone = true;

        public SekcjaLineField()
        {
            InitializeComponent();
            DataContextChanged += SekcjaLineField_DataContextChanged;
        }

        private void SekcjaLineField_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ToString();
        }

        public string Phone
        {
            get
            {
                return (string)GetValue(PhoneProperty);
            }
            set
            {
                // Bindings and XAML set the dependency property directly, bypassing this wrapper.
                // So this PropertyChanged event fires only when the property is set from code.
                if (string.Equals(this.Phone, value, StringComparison.Ordinal))
                {
                    return;
                }

                base.SetValue(SekcjaLineField.PhoneProperty, value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Phone)));
            }
        }

        public bool OneCharWrite
        {
            get
            {
                return (bool)GetValue(OneCharWriteProperty);
            }
            set
            {
                if (this.OneCharWrite == value)
                {
                    return;
                }

                base.SetValue(SekcjaLineField.OneCharWriteProperty, value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(OneCharWrite)));
            }
        }

        public string PhoneResult
        {
            get
            {
                return (string)GetValue(PhoneResultProperty);
            }
            set
            {
                if (string.Equals(PhoneResult, value, StringComparison.Ordinal))
                {
                    return;
                }

                base.SetValue(PhoneResultProperty, value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PhoneResult)));
            }
        }

        /// <summary>
        /// Nothing happens unless OneCharWrite is true and the text is not null. For example, ""
        /// allows a phone only, "a" allows a deformance only, and "ab" allows neither and moves
        /// focus on.
        /// </summary>
        private static void TextProperty_PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj as SekcjaLineField is { } sz && sz.PhoneResult != null && sz.OneCharWrite)
            {
                switch (sz.PhoneResult.Length)
                {
                    case 0:
                        sz.CanAddDeformance = false;
                        sz.CanAddPhone = true;
                        break;

                    case 1:
                        {
                            sz.CanAddDeformance = true;
                            sz.CanAddPhone = false;
                            break;
                        }
                    default:
                        sz.CanAddDeformance = false;
                        sz.CanAddPhone = false;
                        // Focus moves from txtBox to the next control in navigation order.
                        NavigationControl.ActivateControl(sz.txtBox, FocusNavigationDirection.Next);
                        break;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button sits inside a Popup. The popup's logical parent is the text box
            // whose Text receives the button's content.
            if (KVisualTreeHelper.FindAncestor<Popup>((DependencyObject)sender) is { } popup)
            {
                (LogicalTreeHelper.GetParent(popup) as ExtendedTextBoxWithPopup).Text += ((Button)sender).Content.ToString();
            }
        }

        /// <summary>
        /// A plain property, not a dependency property, so bindings rely on PropertyChanged to see
        /// its changes.
        /// </summary>
        public bool CanAddDeformance
        {
            get
            {
                return canAddDeformance;
            }
            set
            {
                if (canAddDeformance == value)
                {
                    return;
                }
                canAddDeformance = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CanAddDeformance)));
            }
        }

        public bool CanAddPhone
        {
            get
            {
                return canAddPhone;
            }
            set
            {
                if (canAddPhone == value)
                {
                    return;
                }
                canAddPhone = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CanAddPhone)));
            }
        }

        /// <summary>
        /// The attribute applies to the event's backing field, so the field is skipped by
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, eventArgs);
            }
        }
    }
}
