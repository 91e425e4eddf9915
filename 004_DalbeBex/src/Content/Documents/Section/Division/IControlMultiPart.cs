using System;
using System.Windows;

namespace DalbeBex.Content.Documents.Section.Division
{
    /// <summary>
    /// A control whose content can be cut into parts laid on several pages: it makes the section of
    /// a new part and finds, inside a part, the control that holds the content.
    /// </summary>
    public interface IControlMultiPart<T> where T : FrameworkElement
    {
        KSekcja CreateNewPart();
        T SelectInnerControl(FrameworkElement multiPartControl);
    }

    /// <summary>
    /// IControlMultiPart made of two functions, for a control that has more than one divisible body.
    /// </summary>
    public class ControlMultiPartProxy<T> : IControlMultiPart<T> where T : FrameworkElement
    {
        public Func<FrameworkElement, T> InnerControlSelector { get; set; }
        public Func<KSekcja> NewPartCreator { get; set; }

        public KSekcja CreateNewPart() => NewPartCreator();
        public T SelectInnerControl(FrameworkElement multiPartControl) => InnerControlSelector(multiPartControl);
    }
}
