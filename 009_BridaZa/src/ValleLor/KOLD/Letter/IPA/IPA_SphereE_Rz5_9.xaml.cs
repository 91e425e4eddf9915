/*
 * Code-behind for a WPF user control; its constructor loads the XAML markup, and it has no other
 * members.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ValleLor.KOLD.Letter.IPA
{
    /// <summary>
    /// Interaction logic for IPA_SphereE_Rz5_9.xaml
    /// </summary>
    public partial class IPA_SphereE_Rz5_9 : UserControl
    {
        public IPA_SphereE_Rz5_9()
        {
            InitializeComponent();
        }
    }
}
