/*
 * Code-behind for a skill section control that wraps itself in a page-aware KSekcja and resets its
 * top border whenever the section's position on a page changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses;
using CSharpClasses.Common.Xml;
using CSharpClasses.Common;
using DalbeBex.Content.Documents;
using BridaZa;
using BridaZa.ElementySystemu;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_Umiejetnosc.xaml
    /// </summary>
    public partial class KSekcja_Umiejetnosc : UserControl
    {
        public KSekcja_Umiejetnosc()
        {
            InitializeComponent();
        }

        public KSekcja GetKSekcja()
        {
            KSekcja ksekcja = new KSekcja(this, true)
            {
                OptionsAutoTopBorder = 1,
                OptionsAutoBottomBorder = 1,
                OptionsConnectNext = true
            };
            // The handler runs each time the section's page position changes, so the border is
            // recomputed after every repagination.
            ksekcja.PagePositionChangedEvent += VisibleBorderShortTop;
            return ksekcja;
        }

        public bool IsFirst { get; set; }

        public void VisibleBorderShortTop(KSekcja ksekcja, KSekcjaPositionInfo positionInfo)
        {
            // The top border is 2 when the section opens a page; otherwise it is 0 for a section
            // flagged IsFirst and 1 for the rest. Only the top edge changes; left, right and
            // bottom keep their current thickness.
            Int32 topBorder = 2;

            if (!positionInfo.FirstOnPage)
                if (IsFirst)
                    topBorder = 0;
                else
                    topBorder = 1;

            border.BorderThickness = new Thickness(border.BorderThickness.Left, topBorder, border.BorderThickness.Right, border.BorderThickness.Bottom);

        }
    }
}
