/*
 * Turns the children of the summary card's stackSekcje panel into a cached list of document
 * sections. A description header directly followed by a description body is merged into one
 * division section; every other child becomes a plain section.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section.Division;
using BridaZa.Documents.Studies.General.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Sekcje;
using BridaZa.Documents.Views.Cards.Elements;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KOJRP.xaml
    /// </summary>
    public partial class KSekcja_KOJRP : UserControl
    {
        private List<KSekcja> _ksekcjaList = null;
        public KSekcja_KOJRP()
        {
            InitializeComponent();
        }

        public List<KSekcja> GetListOfSection()
        {
            // Built on the first call only; later calls return the same list even if the panel has
            // changed since.
            if(_ksekcjaList == null)
            {
                _ksekcjaList = new List<KSekcja>();
                for(int i=0;i<stackSekcje.Children.Count;i++)
                {
                    KSekcja ksekcjaElement = null;
                    // The bounds check keeps the look-ahead at i+1 inside the list. When a header
                    // is followed by a body, the pair becomes one section and i++ skips the body.
                    // For example, the children [Header, Body, X] give two sections.
                    if (i < stackSekcje.Children.Count-1 && stackSekcje.Children[i] is Card_PD_DescriptionHeader card_PD_DescriptionHeader)
                    {
                        if(stackSekcje.Children[i+1] is Card_PD_DescriptionBody card_PD_DescriptionBody)
                        {
                            ksekcjaElement = KSekcjaDivCreator.Create(card_PD_DescriptionHeader, card_PD_DescriptionBody);
                            i++;
                        }
                    }
                    // A header without a body after it, or any other child, becomes a section by
                    // itself.
                    if (ksekcjaElement == null)
                    {
                        ksekcjaElement = new KSekcja(stackSekcje.Children[i] as FrameworkElement, true);
                    }
                    _ksekcjaList.Add(ksekcjaElement);
                }
            }
            return _ksekcjaList;
        }
    }
}
