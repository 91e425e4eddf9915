/*
 * Code-behind for a user control that loads its XAML and exposes one bindable BadanieAC value,
 * which is null until set.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public partial class Card_Element_Age : UserControl
    {


        public Card_Element_Age()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered as a dependency property so the control's XAML and its parent can bind to it.
        /// </summary>
        public static readonly DependencyProperty BadanieACProperty = DependencyProperty.Register("BadanieAC", typeof(General.Study.BadanieAC), typeof(Card_Element_Age), new PropertyMetadata(null));
        public General.Study.BadanieAC BadanieAC { get => (General.Study.BadanieAC)GetValue(BadanieACProperty); set => SetValue(BadanieACProperty, value); }
    }



}
