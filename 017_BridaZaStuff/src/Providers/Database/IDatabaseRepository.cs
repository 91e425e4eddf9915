namespace BridaZa.Stuff.Providers.Database
{
    /// <summary>
    /// A repository that IRequestService.GetRepository hands out; it reaches the database through
    /// the request service it was created with.
    /// </summary>
    public interface IDatabaseRepository
    {
    }
}
