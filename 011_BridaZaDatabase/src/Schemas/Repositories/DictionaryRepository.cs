/*
 * Fetches a dictionary list through the request service given to the internal constructor. It
 * builds a GET query whose path combines "dictionary" with the type name of T, runs it, and copies
 * the typed answer into a new List<T>.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Schemas.Repositories
{
    /// <summary>
    /// Dictionary repository class
    /// </summary>
    public class DictionaryRepository : IDatabaseRepository
    {
        #region Backups
        private IRequestServiceExecute requestService;
        #endregion
        internal DictionaryRepository(IRequestServiceExecute irs)
        {
            requestService = irs;
        }

        /// <summary>
        /// Getting dictionary by inserted type
        /// </summary>
        /// <returns>List <see cref="T"/></returns>
        public async Task<IList<T>> GetDictionary<T>() where T : IDictionaryDefaultData
        {
            // typeof(T).Name is the bare class name without its namespace, so for
            // DictionaryRoomData the path segments are "dictionary" and "DictionaryRoomData".
            var request = new RequestQuery(RequestQueryType.GET).AddPath("dictionary", typeof(T).Name);
            var result = await requestService.ExecuteAsync(request).ConfigureAwait(false);
            var list = new List<T>();
            // The foreach needs a non-null answer object; a null list would throw here.
            foreach (var item in result.GetAnswerObject<IList<T>>())
            {
                list.Add(item);
            }
            return list;
        }
    }
}
