/*
 * A factory's Prepare returns a request service, which hands out repositories by their
 * IDatabaseRepository type.
 */
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.Services
{
    public interface IRequestServiceFactory
    {
        IRequestService Prepare();
    }

    public interface IRequestService
    {
        T GetRepository<T>() where T : IDatabaseRepository;
    }
}
