namespace DalbeBex
{
    /// <summary>
    /// Values of KSekcja.OptionsNewPageBefore: the page number a section may start on at the
    /// earliest; the slicer opens new pages before it until that page is reached.
    /// </summary>
    public enum KSekcjaNewPageBeforeEnums
    {
        None = 0,
        NextPage = 2
    }
}
