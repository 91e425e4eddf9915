/*
 * View model for the DJ-8 summary card, which can pull answers from the study's earlier DJ-2.2,
 * DJ-5 and DJ-7 cards. Its help bar hosts a helper control bound to this view model, and that
 * control runs the CopyFromOtherCard command. After the user agrees to the overwrite, the cards
 * before this one are walked and each source type is copied by its own mapping.
 */
using System.Windows.Input;
using BridaZa.Documents;
using BridaZa.DataGov.DJ.KSekcje.Elementy;
using BridaZa.Documents.Helpers;

namespace BridaZa.DataGov.DJ
{
	public class KartaBadaniaDJ8_ViewModel : KartaBadaniaDJ_ViewModel
	{
		public KartaBadaniaDJ8_ViewModel(BadanieKODJ badanie)
			: base(badanie, "DJ-8.1;8.2")
		{
			CopyFromOtherCard = new DalbeBex.MVVM.RelayCommand(CopyFromOtherCardExecute, CanCopyFromOtherCard);
		}

		public override void CreateHelp()
		{
			base.CreateHelp();
			if (przepisz == null)
			{
				var toFill = new KartaBadania_Dj8_HelperForFill() { DataContext = this };
				przepisz = new KartaElementPomocy(KartaElementPomocyTyp.HorizontalHelp, toFill, "DJ-8_FillInformation", KartaElementPomocyMode.ShortTime);
			}
			this.PomocDoKarty.Add(przepisz);
		}
		private KartaElementPomocy przepisz;
		public ICommand CopyFromOtherCard { set { copyFromOtherCard = value; OnPropertyChanged(nameof(CopyFromOtherCard)); } get { return copyFromOtherCard; } }
		private ICommand copyFromOtherCard;

		private bool CanCopyFromOtherCard()
		{
			return true;
		}
		private void CopyFromOtherCardExecute()
		{
			if (System.Windows.MessageBox.Show("Czy chcesz przepisać dane z innych kart?\nDane mogą zostać zamienione.",
				"Diagnoza jąkania", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) != System.Windows.MessageBoxResult.Yes) return;
			BadanieKODJ badanie = (BadanieKODJ)this.Badanie;
			int currentIndex = badanie.KartyBadania.IndexOf(this);
			bool isDj22 = false, isDj5 = false, isDj7 = false;
			// Walking backwards from the card just before this one means the nearest card of each
			// type wins; the flags stop older cards of that type from overwriting it.
			for (int i = currentIndex - 1; i >= 0; i--)
			{
				KartaBadaniaDJ_ViewModel otherCard = badanie.KartyBadania[i] as KartaBadaniaDJ_ViewModel;
				// A card never shown (nor stored with answers) has no row yet: it has nothing to give.
				if (otherCard == null || otherCard.SpecificDataRow == null) continue;
				if (!isDj22 && otherCard.KartaCode == "DJ-2.2")
				{
					CopyFrom22To8(otherCard.SpecificDataRow.Row);
					isDj22 = true;
				}
				else if (!isDj5 && otherCard.KartaCode == "DJ-5")
				{
					CopyFrom5To8(otherCard.SpecificDataRow.Row);
					isDj5 = true;
				}
				else if (!isDj7 && otherCard.KartaCode == "DJ-7")
				{
					CopyFrom7To8(otherCard.SpecificDataRow.Row);
					isDj7 = true;
				}
			}
		}
		private void CopyFrom22To8(System.Data.DataRow row)
		{
			badanieDataSet.karta_dj_22Row karta_dj_22 = row as badanieDataSet.karta_dj_22Row;
			// A row of another type clears the target fields instead of copying.
			if (karta_dj_22 == null)
			{
				SpecificDataRow["d_3_emocje"] = null;
				SpecificDataRow["d_3_zmiany"] = null;
				SpecificDataRow["d_3_tendencja"] = null;
				SpecificDataRow["d_3_bledy"] = null;
				SpecificDataRow["d_3_otoczenie"] = null;
				return;
			}
			// Each DJ-2.2 answer is inverted: a stored false becomes true here, while true or no
			// value becomes false.
			SpecificDataRow["d_3_emocje"] = Dj22Conv(karta_dj_22["d_1_reakcje_emocjonalne"]);
			SpecificDataRow["d_3_zmiany"] = Dj22Conv(karta_dj_22["d_2_zmiany"]);
			SpecificDataRow["d_3_tendencja"] = Dj22Conv(karta_dj_22["d_3_komunikacja"]);
			SpecificDataRow["d_3_bledy"] = Dj22Conv(karta_dj_22["d_4_wlasne_bledy"]);
			SpecificDataRow["d_3_otoczenie"] = Dj22Conv(karta_dj_22["d_5_wplyw_otoczenia"]);
		}
		private void CopyFrom5To8(System.Data.DataRow row)
		{
			var karta_dj_5 = row as badanieDataSet.karta_dj_5Row;
			if (karta_dj_5 == null)
			{
				for (int i = 1; i < 13; i++)
				{
					SpecificDataRow["e_" + i + "_rodz_mama"] = null;
					SpecificDataRow["e_" + i + "_rodz_tata"] = null;
				}
				return;
			}
			// Twelve item pairs, numbered 1 to 12, are copied; for example, c_3_matka fills
			// e_3_rodz_mama and c_3_ojciec fills e_3_rodz_tata.
			for (int i = 1; i < 13; i++)
			{
				SpecificDataRow["e_" + i + "_rodz_mama"] = Dj8Conv(karta_dj_5["c_" + i + "_matka"].ToString());
				SpecificDataRow["e_" + i + "_rodz_tata"] = Dj8Conv(karta_dj_5["c_" + i + "_ojciec"].ToString());
			}
		}
		private void CopyFrom7To8(System.Data.DataRow row)
		{
			badanieDataSet.karta_dj_7Row karta_dj_7 = row as badanieDataSet.karta_dj_7Row;
			if (karta_dj_7 == null)
			{
				SpecificDataRow["c_1_wynik_per"] = null;
				SpecificDataRow["c_3_1_swiadomosc"] = null;
				return;
			}
			SpecificDataRow["c_1_wynik_per"] = karta_dj_7["c_2_1_3_per"];
			SpecificDataRow["c_3_1_swiadomosc"] = karta_dj_7["c_2_2_1_stosunek"];
		}

		private bool Dj22Conv(object value)
		{
			// Only a boxed bool false yields true; DBNull, null and true all yield false.
			return value is bool && !(bool)value;
		}
		private string Dj8Conv(string str)
		{
			// An unknown "?" answer is stored as "0"; any other text, including the empty string
			// from DBNull, passes unchanged.
			if (str == "?") return "0";
			return str;
		}
	}
}
