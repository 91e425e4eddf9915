using System.Collections.Generic;
using System.Windows;

namespace DalbeBex.Content.Documents.KDocumentMan;

/// <summary>
/// The outcome of one slicing pass.
/// </summary>
public class SlicerResult
{
    /// <summary>The sections of each page, in order.</summary>
    public List<List<KSekcja>> PagesWithSections;
    /// <summary>For each page, whether it holds a section with a star height.</summary>
    public List<bool> StarOnPageList;
    /// <summary>The section list changed during the pass, so slicing must run again.</summary>
    public bool NeedInvalidateAgain;
    /// <summary>A divisible section is taller than three quarters of a page.</summary>
    public bool ControlHeightOverPage;
    /// <summary>Elements that must be loaded in the document before they can be divided.</summary>
    public List<FrameworkElement> NeedPlaceInDocumentList;
}
