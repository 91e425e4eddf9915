namespace BridaZa.Authentication.Activities.Bookmarks
{
    /// <summary>
    /// Selects which activity query the list uses; only Employee has one.
    /// </summary>
    public enum ActivityListViewType
    {
        Employee,
        Patient,
        Document
    }
}
