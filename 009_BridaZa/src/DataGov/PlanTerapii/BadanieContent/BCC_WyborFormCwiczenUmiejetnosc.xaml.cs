/*
 * A control for one skill that carries only the standard property-change notification; the trial
 * view creates one per skill and sets its DataContext to that skill.
 */
using CSharpClasses.Common;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_WyborFormCwiczenUmiejetnosc.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczenUmiejetnosc : UserControl, System.ComponentModel.INotifyPropertyChanged
    {

        public BCC_WyborFormCwiczenUmiejetnosc()
        {
            InitializeComponent();
        }

        #region INotify implemented

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the call valid if the last handler unsubscribes right after the
            // check.
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


    }
}
