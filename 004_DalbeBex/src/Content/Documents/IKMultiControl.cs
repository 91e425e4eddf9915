using System;
using System.Collections.Generic;
using System.Windows;

namespace DalbeBex.Content.Documents
{
    /// <summary>
    /// A control that lays itself out over more than one page: it is told the height left on this
    /// page and on the next, and a parent one hands its parts out as child sections.
    /// </summary>
    public interface IKMultiControl
    {
        bool IsParent { get; }
        void SetControlHeight(double remainHeight, double nextPageHeight);
        IList<FrameworkElement> GetChildrenCollection();
        event EventHandler ChildrenCollectionChanged;
    }
}
