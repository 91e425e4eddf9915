namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    /// <summary>
    /// A window controller whose bookmarks include lists (documents, history) of its own object.
    /// </summary>
    public interface IListViewForControler
    {
    }
}
