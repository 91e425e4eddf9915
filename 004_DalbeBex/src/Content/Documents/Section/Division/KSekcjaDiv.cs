using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DalbeBex.Content.Documents.Section.Division
{
    /// <summary>
    /// How a divisible section would be split at the current page position: the character index
    /// where each body part starts. NeedPlaceInDocument names an element that must be loaded in
    /// the document before the split can be measured.
    /// </summary>
    public class KSekcjaDivisionResult
    {
        public FrameworkElement NeedPlaceInDocument;
        public List<int> PartStarts;
    }

    /// <summary>
    /// A section made of a header kept whole and a body that can be split between pages. It takes
    /// no place itself: its children stand in the document, the header and the body, or, while
    /// divided, the header and the body's parts.
    /// </summary>
    public class KSekcjaDiv : KSekcja
    {
        private readonly TextBoxDivider _divider;
        private readonly KSekcja _header;
        private List<int> _partStarts;
        private List<KSekcja> _parts;

        /// <summary>Height of the body kept with the header on the first page.</summary>
        public double MinHeightOfFirstBodyPart;

        public KSekcjaDiv(TextBoxDivider divider, KSekcja header) : base(null, false)
        {
            _divider = divider;
            _header = header;
            SetChildren(null);
        }

        /// <summary>The first body part, the one that stays on the page with the header.</summary>
        public KSekcja MultiBody => _parts != null ? _parts[0] : _divider.Body;

        public bool IsDivided => _parts != null;

        private void SetChildren(List<KSekcja> parts)
        {
            _parts = parts;
            Children.Clear();
            if (_header != null)
                Children.Add(_header);
            if (parts == null)
                Children.Add(_divider.Body);
            else
                Children.AddRange(parts);
            SetParent(_parentSections);
        }

        /// <summary>Joins the parts back into the one body.</summary>
        public void HideDivision()
        {
            _partStarts = null;
            SetChildren(null);
        }

        private double HeaderHeight => _header?.BoxControl?.MeasureHeight ?? 0.0;

        /// <summary>
        /// Works out the split for the height left on this page and the height of a full page;
        /// with disableShortDivPart1 the first part may not be shortened below the minimum, so it
        /// gets what is left anyway (the section starts the page).
        /// </summary>
        public KSekcjaDivisionResult CalculateDivision(bool disableShortDivPart1, double remainingHeight, double pageHeight)
        {
            double firstPart = remainingHeight - HeaderHeight;
            if (!disableShortDivPart1 && firstPart < MinHeightOfFirstBodyPart)
                firstPart = 0.0;
            var starts = _divider.CalculateBreaks(firstPart, pageHeight, out FrameworkElement needPlace);
            return new KSekcjaDivisionResult { NeedPlaceInDocument = needPlace, PartStarts = starts };
        }

        /// <summary>True when result gives the split already shown (one part meaning undivided).</summary>
        public bool CompareDivision(KSekcjaDivisionResult result)
        {
            if (result?.PartStarts == null)
                return true;
            if (result.PartStarts.Count <= 1)
                return !IsDivided;
            return _partStarts != null && _partStarts.SequenceEqual(result.PartStarts);
        }

        /// <summary>Shows the split of result: the body is replaced by its parts, each later part starting a page.</summary>
        public void ValdateDivision(KSekcjaDivisionResult result)
        {
            if (result?.PartStarts == null || result.PartStarts.Count <= 1)
            {
                HideDivision();
                return;
            }
            var parts = new List<KSekcja>(result.PartStarts.Count);
            for (int i = 0; i < result.PartStarts.Count; i++)
            {
                int end = i + 1 < result.PartStarts.Count ? result.PartStarts[i + 1] : -1;
                var part = _divider.CreatePart(result.PartStarts[i], end);
                part.OptionsConnectPrev = i == 0 && _header != null;
                part.OptionsStartNewPage = i > 0;
                parts.Add(part);
            }
            _partStarts = result.PartStarts;
            SetChildren(parts);
        }

        public double GetTotalHeight()
        {
            return HeaderHeight + _divider.BodyHeight;
        }

        public double GetMinHeightOfFirstPart(bool withBottomMargin)
        {
            double height = HeaderHeight + System.Math.Min(MinHeightOfFirstBodyPart, _divider.BodyHeight);
            if (withBottomMargin && _header != null)
                height += _header.OptionsAutoBottomMargin;
            return height;
        }
    }
}
