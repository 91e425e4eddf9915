using System.Windows;

namespace DalbeBex.Content.Documents.Section.Division
{
    /// <summary>
    /// How a divisible section would be split at the current page position; NeedPlaceInDocument
    /// names an element that must be loaded in the document before the split can be measured.
    /// </summary>
    public class KSekcjaDivisionResult
    {
        public FrameworkElement NeedPlaceInDocument;
    }

    /// <summary>
    /// A section (a header and a body) whose body can be split between pages. While divided, its
    /// parts stand in the document as its child sections and the section itself is not placed.
    /// </summary>
    public abstract class KSekcjaDiv : KSekcja
    {
        protected KSekcjaDiv(FrameworkElement controlElement = null, bool interpretTag = true) : base(controlElement, interpretTag)
        {
        }

        /// <summary>Height of the body kept with the header on the first page.</summary>
        public double MinHeightOfFirstBodyPart;

        /// <summary>The last section of the group, the one the following sections connect to.</summary>
        public abstract KSekcja MultiBody { get; }

        public abstract bool IsDivided { get; }

        /// <summary>Joins the parts back into one section.</summary>
        public abstract void HideDivision();

        /// <summary>
        /// Works out the split for the height left on this page and the height of a full page;
        /// disableShortDivPart1 keeps the first part from being shortened.
        /// </summary>
        public abstract KSekcjaDivisionResult CalculateDivision(bool disableShortDivPart1, double remainingHeight, double pageHeight);

        /// <summary>True when result gives the split already shown.</summary>
        public abstract bool CompareDivision(KSekcjaDivisionResult result);

        /// <summary>Shows the split of result.</summary>
        public abstract void ValdateDivision(KSekcjaDivisionResult result);

        public abstract double GetTotalHeight();

        public abstract double GetMinHeightOfFirstPart(bool withBottomMargin);
    }
}
