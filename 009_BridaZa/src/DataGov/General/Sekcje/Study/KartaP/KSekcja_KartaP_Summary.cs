using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    /// <summary>
    /// One written field of a summary card (the observation card's points): a text box bound two-way
    /// to the column of the card's row named as the field.
    /// </summary>
    public class KSekcja_KartaP_Summary : UserControl
    {
        private readonly TextBox text = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 60, Margin = new Thickness(2) };

        public KSekcja_KartaP_Summary()
        {
            Content = new Border { BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(1), Child = text };
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            if (!string.IsNullOrEmpty(Name))
                text.SetBinding(TextBox.TextProperty, new Binding("[" + Name + "]") { Mode = BindingMode.TwoWay });
        }
    }
}
