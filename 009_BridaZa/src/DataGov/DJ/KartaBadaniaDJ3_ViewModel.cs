/*
 * View model for DJ-3 cards that offers to fill a card from the preceding DJ-3 card of the same
 * study. When help is built, it looks up that earlier card's row and, if one is found, adds a
 * clone button. Clicking the button copies the earlier row's values, column by column, into this
 * card's row.
 */
using DalbeBex.Common;
using BridaZa.DataGov.DJ.KSekcje;
using BridaZa.Documents.Helpers;
using System.Windows;
using System.ComponentModel;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.Views.Cards;
using System.Linq;

namespace BridaZa.DataGov.DJ
{
	class KartaBadaniaDJ3_ViewModel : KartaBadaniaDJ_ViewModel
	{
		public KartaBadaniaDJ3_ViewModel(BadanieKODJ badanie)
			: base(badanie, "DJ-3")
		{
		}
		public override void CreateHelp()
		{
			base.CreateHelp();

			FindPreviousCard();
			if (PreviousCard != null)
			{
				// The help element is made once and reused on later calls.
				if (canFill == null)
				{
					canFill = new KartaElementPomocy(KartaElementPomocyTyp.HorizontalHelp, "txtDJ3Clone", null,
						new string[] { LanguageDict.GetText("txtButClone") },	// [0] - Wypełnij na podstawie poprzedniej karty z serii DJ
						new RoutedEventHandler[] { RunProgram_Click },
						KartaElementPomocyMode.ShortTime);
				}
				this.PomocDoKarty.Add(canFill);
			}
		}
		private KartaElementPomocy canFill;
		private System.Data.DataRow PreviousCard { set { previousCard = value; OnPropertyChanged(nameof(PreviousCard)); } get { return previousCard; } }
		private System.Data.DataRow previousCard;

		private bool FindPreviousCard()
		{
			if (this.DbKartaMainRow == null) return false;
			System.Data.DataRow[] rowsKartaMain =
				this.Badanie.TableFragmentKartaMain.Select("`typ_karty` = 'DJ-3'");
			// Starting at 1 means the first DJ-3 row returned by Select never gets a previous
			// card; if this card sits at index 2, the karta_dj_3 row linked to the main row at
			// index 1 is chosen.
			for (int i = 1; i < rowsKartaMain.Count(); i++)
			{
				if ((int)rowsKartaMain[i]["id"] == this.DbKartaMainRow.id)
				{
					PreviousCard = this.Badanie.datasetBadanie.karta_dj_3.FirstOrDefault(x => x.id_karty == (int)rowsKartaMain[i - 1]["id"]);
					return true;
				}
			}
			// Nie odnaleziono
			PreviousCard = null;
			return false;
		}
		private void CopyPreviousDataCardToThis()
		{
			if (PreviousCard == null) return;
			for (int i = 0; i < PreviousCard.ItemArray.Length; i++)
			{
				bool cn = true;
				// Values move by column index, so this row's table and the previous row's table
				// must share the same column order.
				var column = SpecificDataRow.Row.Table.Columns[i];
				// Columns that act as child columns of a parent relation, which are the links to
				// other rows, are left as they are, as are read-only and auto-increment columns.
				foreach (System.Data.DataRelation relation in SpecificDataRow.Row.Table.ParentRelations)
				{
					foreach (var childColumn in relation.ChildColumns)
					{
						if (childColumn == column)
						{
							cn = false;
							break;
						}
					}
					if (!cn) { break; }
				}
				if (cn && column.ReadOnly == false && column.AutoIncrement == false)
				{
					this.SpecificDataRow.Row[i] = PreviousCard.ItemArray[i];
				}
			}
		}

		private void RunProgram_Click(object Sender, RoutedEventArgs handler)
		{
			CopyPreviousDataCardToThis();
		}
	}
}
