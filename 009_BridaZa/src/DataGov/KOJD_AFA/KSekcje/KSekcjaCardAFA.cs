using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KOJD_AFA.KSekcje
{
    /// <summary>
    /// The body of a KOJD-AFA card: each part of its panel becomes one section of the card's
    /// document; the parts bind to the card's row (the data context the document gives them).
    /// </summary>
    public class KSekcjaCardAFA : UserControl, IKSekcjaElement
    {
        public string RowMainName { get; set; }

        /// <summary>
        /// The parts of the panel, taken out of it, one section each.
        /// </summary>
        public IEnumerable<KSekcja> GetSekcje()
        {
            if (!(Content is Panel panel))
                return Enumerable.Empty<KSekcja>();
            var elements = panel.Children.OfType<FrameworkElement>().ToList();
            panel.Children.Clear();
            return elements.Select(x => new KSekcja(x, true)).ToList();
        }
    }
}
