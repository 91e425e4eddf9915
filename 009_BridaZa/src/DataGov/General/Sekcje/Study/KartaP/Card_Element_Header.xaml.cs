/*
 * Code-behind for a header control that loads its XAML and exposes a bindable Title string.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public partial class Card_Element_Header : UserControl
    {
        /// <summary>
        /// Until a value is set or bound, Title reads as the literal text "Title".
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Card_Element_Header), new PropertyMetadata("Title"));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public Card_Element_Header()
        {
            InitializeComponent();
        }

    }



}
