namespace DalbeBex.Content.Documents.KDocumentMan;

/// <summary>
/// Paged: sections are cut into A4 pages. Continuous: one growing page. ForcePages: pages, with
/// divisible sections split between them (printing).
/// </summary>
public enum SlicerMode
{
    Paged,
    Continuous,
    ForcePages
}
