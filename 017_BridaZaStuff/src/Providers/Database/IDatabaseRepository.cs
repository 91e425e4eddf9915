namespace BridaZa.Stuff.Providers.Database
{
    /// <summary>
    /// A repository handed out by <see cref="Services.IRequestService.GetRepository{T}"/>.
    /// </summary>
    public interface IDatabaseRepository
    {
    }
}
