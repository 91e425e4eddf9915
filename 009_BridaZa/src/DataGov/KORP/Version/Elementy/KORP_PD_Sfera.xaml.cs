/*
 * Tags a control with a one-character sphere code, fixed at construction before
 * InitializeComponent and readable only from outside.
 */
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Логика взаимодействия для KORP_PD_Sfera.xaml
    /// </summary>
    public partial class KORP_PD_Sfera : UserControl
    {
        public char Sfera { get; private set; }

        public KORP_PD_Sfera(char sfera)
        {
            Sfera = sfera;

            InitializeComponent();
        }
    }
}
