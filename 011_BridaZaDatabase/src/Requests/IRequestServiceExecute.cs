/*
 * Contract for running an IRequestQuery asynchronously and getting back an IRequestAnswer.
 */
using BridaZa.Stuff.Providers.Database;
using System.Threading.Tasks;

namespace BridaZa.Database.Requests
{
    // Поставщик интерфейса для выполнения запросов
    public interface IRequestServiceExecute
    {
        Task<IRequestAnswer> ExecuteAsync(IRequestQuery query);
    }
}
