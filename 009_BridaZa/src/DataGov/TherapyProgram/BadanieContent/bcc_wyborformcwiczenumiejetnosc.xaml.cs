/*
 * Code-behind for a view defined only in XAML; the PropertyChanged attribute adds
 * INotifyPropertyChanged, and the constructor just loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using PropertyChanged;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_WyborFormCwiczenUmiejetnosc.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class BCC_WyborFormCwiczenUmiejetnosc : UserControl
    {
        public BCC_WyborFormCwiczenUmiejetnosc()
        {
            InitializeComponent();
        }
    }
}
