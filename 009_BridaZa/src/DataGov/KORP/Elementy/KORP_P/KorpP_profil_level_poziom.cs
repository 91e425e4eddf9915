/*
 * A row of seven sphere cells, A to G, in a profile table; it maps a sphere letter to that
 * sphere's text and border cells and can grey out the G cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BridaZa.Resources.Lang;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P {
	public partial class KorpP_profil_level_poziom {
		public static readonly DependencyProperty RowNameProperty =			DependencyProperty.Register("FieldName", typeof(string), typeof(KorpP_profil_level_poziom), new PropertyMetadata());

		public string RowName {
			get { return this.FieldName.Text; }
			set { this.FieldName.Text = value; }
		}

		/// <summary>
		/// Any letter other than A to F, lowercase included, returns the G cell.
		/// </summary>
		public TextBlock GetSferaTextBlock(char name) {
			switch (name) {
				case 'A': return FieldSferaA;
				case 'B': return FieldSferaB;
				case 'C': return FieldSferaC;
				case 'D': return FieldSferaD;
				case 'E': return FieldSferaE;
				case 'F': return FieldSferaF;
				default : return FieldSferaG;
			}
		}

		/// <summary>
		/// Uses the same letter mapping as GetSferaTextBlock, so both return cells of the same
		/// sphere.
		/// </summary>
		public Border GetSferaBorder(char name) {
			switch (name) {
				case 'A': return BorderSferaA;
				case 'B': return BorderSferaB;
				case 'C': return BorderSferaC;
				case 'D': return BorderSferaD;
				case 'E': return BorderSferaE;
				case 'F': return BorderSferaF;
				default : return BorderSferaG;
			}
		}

		public bool DisableSphereG { 
			get {
				return false;
			}
			// True greys the G cell and writes the text for key txtKORPNiedotyczy, with "(brak)"
			// as fallback; false only clears the background and leaves the text as it is.
			set {
				if (value) {
					BorderSferaG.Background = System.Windows.Media.Brushes.Gray;
					FieldSferaG.Text = TextDict.GetText("txtKORPNiedotyczy", null, "(brak)");
				} else 
					BorderSferaG.Background = null;
			} 

		}

	}
}
