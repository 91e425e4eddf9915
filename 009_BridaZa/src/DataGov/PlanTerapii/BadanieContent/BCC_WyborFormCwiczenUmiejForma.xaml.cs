/*
 * Adds a VisibilityCheck dependency property, which it also reports through
 * INotifyPropertyChanged, and exposes itself as badanie content with no style resources.
 */
using System.Windows;
using CSharpClasses.Common;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_WyborFormCwiczenUmiejForma.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczenUmiejForma : IBadanieContent, System.ComponentModel.INotifyPropertyChanged
    {
        #region DependencyProperties
        public static readonly DependencyProperty VisibilityCheckProperty =
           DependencyProperty.Register("VisibilityCheck", typeof(Visibility), typeof(BCC_WyborFormCwiczenUmiejForma));

        /// <summary>
        /// The setter ignores a value equal to the current one and raises PropertyChanged after
        /// storing a new one. Bindings, styles and animations write the dependency property
        /// directly and skip this setter, so they raise no PropertyChanged here.
        /// </summary>
        public Visibility VisibilityCheck
        {
            get { return (Visibility)GetValue(VisibilityCheckProperty); }
            set
            {
                if (VisibilityCheck == value)
                {
                    return;
                }
                MessageBox.Show(value.ToString());
                this.SetValue(VisibilityCheckProperty, value);
                this.OnPropertyChanged("VisibilityCheck");
            }
        }
        #endregion DependencyProperties

        // Using a DependencyProperty as the backing store for VisibilityCheck.  This enables animation, styling, binding, etc...

        public BCC_WyborFormCwiczenUmiejForma()
        {
            InitializeComponent();
        }

        StyleResources IBadanieContent.StyleDefinition
        {
            get { return null; }
        }

        System.Windows.FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot break the invocation.
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
