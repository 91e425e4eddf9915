/*
 * A column of six rows for one age level. AddResult fills one sphere's cells, aligned to the
 * bottom, with non-complete, bad and correct entries. The properties mark the main age and toggle
 * a G-sphere marker.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P {
	public partial class KorpP_profil_poziom_wieku {
		public void AddResult(bool addLine, char sfera, List<KorpP_profil_tooltip> correct, List<KorpP_profil_tooltip> bad, List<KorpP_profil_tooltip> nonComplete) {

			// Entries fill the last aCount of the six rows: with 3 entries pos starts at 3, so
			// GetRow gives row4, row5 and row6. The order is non-complete, then bad, then correct.
			int aCount = correct.Count + bad.Count + nonComplete.Count;
			int pos = 6 - aCount;
			foreach (KorpP_profil_tooltip item in nonComplete) {
				GetRow(pos).GetSferaTextBlock(sfera).Text = "niewypełnione"; 
				GetRow(pos).GetSferaBorder(sfera).ToolTip  =  null;
				GetRow(pos).GetSferaBorder(sfera).Tag  = "bad";
				pos++;
			}

			foreach (KorpP_profil_tooltip item in bad) {
				Border b = GetRow(pos).GetSferaBorder(sfera);
				GetRow(pos).GetSferaTextBlock(sfera).Text = item.ElementId.Text+" "+item.ElementType.Text;
				b.ToolTip  = item;
				b.Tag = null;
				pos++;
			}

			bool addLineOneTime = addLine;
			foreach (KorpP_profil_tooltip item in correct) {
				Border b = GetRow(pos).GetSferaBorder(sfera);
				b.Tag = "ok";
				GetRow(pos).GetSferaTextBlock(sfera).Text = item.ElementId.Text+" "+item.ElementType.Text;
				// Only the first correct cell gets a 2-unit top border, and only when all six rows
				// are used.
				if ((addLineOneTime)&&(aCount==6)) {
					b.BorderThickness = new System.Windows.Thickness(b.BorderThickness.Left, 2, b.BorderThickness.Right, b.BorderThickness.Bottom);
					addLineOneTime = false;
				}
				b.ToolTip  = item;
				pos++;
			}

		}

		/// <summary>
		/// Indexes 1 to 5 give row2 to row6; 0 and every other value give row1.
		/// </summary>
		private KorpP_profil_level_poziom GetRow(int i) {
			switch (i) {
				case 1: return row2;
				case 2: return row3;
				case 3: return row4;
				case 4: return row5;
				case 5: return row6;
				default : return row1;
			}
		}


		public bool IsMainAge {
			get {
				return borderBgColor.Visibility == System.Windows.Visibility.Visible;
			}
			set {
				if (value)
					borderBgColor.Visibility = System.Windows.Visibility.Visible;
				else
					borderBgColor.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		public string PoziomWieku {
			get {
				return PoziomWiekuTextBlock.Text;
			}
			set {
				PoziomWiekuTextBlock.Text = value;
				// The value must be non-null, since IndexOf is called on it.
				if (value.IndexOf("m.ż.")>=0) 
					DisableSphereG.Visibility = System.Windows.Visibility.Visible;
				else
					DisableSphereG.Visibility = System.Windows.Visibility.Collapsed;
			}
		}
	}
}
