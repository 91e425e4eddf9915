using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;

namespace BridaZa.ElementySystemu.License.Order
{
    /// <summary>
    /// One module or pack of the price list in an order being filled in, with the period chosen for it:
    /// one, two or three years (at most one of them), or none when it isn't ordered.
    /// </summary>
    public class LicenseOrderItem : BindableBase
    {
        private readonly PriceListItem _rok1, _rok2, _rok3;
        private PriceListItem _selected;

        /// <summary>
        /// The price list's entries of one module or pack (one display name) for one licence type.
        /// </summary>
        public LicenseOrderItem(IEnumerable<PriceListItem> entries)
        {
            var list = entries.ToList();
            DisplayName = list[0].displayName;
            ModuleSymbols = list[0].GetModuleSymbolsStr();
            IsPack = list[0].IsPack;
            _rok1 = list.FirstOrDefault(p => p.periodDay == LicenseOrderPriceList.DAYS_OF_1_YEAR);
            _rok2 = list.FirstOrDefault(p => p.periodDay == LicenseOrderPriceList.DAYS_OF_2_YEAR);
            _rok3 = list.FirstOrDefault(p => p.periodDay == LicenseOrderPriceList.DAYS_OF_3_YEAR);
        }

        public string DisplayName { get; }
        public string ModuleSymbols { get; }
        public bool IsPack { get; }

        public bool Rok1Available => _rok1 != null;
        public bool Rok2Available => _rok2 != null;
        public bool Rok3Available => _rok3 != null;
        public string Rok1PriceText => _rok1 == null ? "-" : PriceToText(_rok1.price);
        public string Rok2PriceText => _rok2 == null ? "-" : PriceToText(_rok2.price);
        public string Rok3PriceText => _rok3 == null ? "-" : PriceToText(_rok3.price);

        /// <summary>
        /// Checking a period unchecks the others; a period the price list doesn't offer can't be checked.
        /// </summary>
        public bool Rok1Check { get => _selected != null && _selected == _rok1; set => Select(_rok1, value); }
        public bool Rok2Check { get => _selected != null && _selected == _rok2; set => Select(_rok2, value); }
        public bool Rok3Check { get => _selected != null && _selected == _rok3; set => Select(_rok3, value); }

        /// <summary>The price list entry of the chosen period, or null when the item isn't ordered.</summary>
        public PriceListItem SelectedPriceItem => _selected;

        /// <summary>The price of the chosen period in grosze, 0 when the item isn't ordered.</summary>
        public int Price => _selected?.price ?? 0;

        public string PriceText => PriceToText(Price);

        private void Select(PriceListItem entry, bool check)
        {
            if (check && entry == null)
                return;
            PriceListItem next = check ? entry : (_selected == entry ? null : _selected);
            if (next == _selected)
                return;
            _selected = next;
            RaisePropertyChanged(nameof(Rok1Check));
            RaisePropertyChanged(nameof(Rok2Check));
            RaisePropertyChanged(nameof(Rok3Check));
            RaisePropertyChanged(nameof(Price));
            RaisePropertyChanged(nameof(PriceText));
        }

        public static string PriceToText(int grosze)
        {
            return (grosze / 100m).ToString("N2", System.Globalization.CultureInfo.GetCultureInfo("pl-PL")) + " zł";
        }
    }
}
