/*
 * Lists, looks up, adds and removes member links between finder elements by building request
 * queries and passing them to one injected request service, then decoding each answer into a typed
 * object. The two paged listing methods are awaited and return a DataResult page. The lookup, add
 * and remove methods block on the same service by reading Result. The service reference is the
 * only state the repository keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Schemas.Repositories
{
    public class DataResult
    {
        public int Start { get; set; }
        public int Total { get; set; }
        public List<IObjectFinderElement> Items { get; set; } = new();


        /// <summary>
        /// The constructor always replaces the default empty Items list, so passing null leaves
        /// Items null.
        /// </summary>
        public DataResult(List<IObjectFinderElement> items, int start ,int total)
        {
            Items = items;
            Start = start;
            Total = total;
        }
    }




    public class MemberRepository : IDatabaseRepository
    {
        IRequestServiceExecute requestService;
        public MemberRepository(IRequestServiceExecute irs)
        {
            requestService = irs;
        }

        public async Task<DataResult> GetCollection(string textFilter, List<string> types, IEnumerable<IObjectFinderElement>? usedElement, int start, int count)
        {
            // When usedElement is null, the null-conditional sends null for "usedIds" rather than
            // an empty list; a null types list throws at ToList before any request is sent.
            IRequestAnswer answer= await requestService.ExecuteAsync
                (new RequestQuery(RequestQueryType.GET)
                .AddPath("members", "list")
                .AddArgument("filter", textFilter)
                .AddArgument("start", start)
                .AddArgument("count", count) 
                .AddArgument("types", types.ToList())
                .AddArgument("usedIds", usedElement?.ToList())).ConfigureAwait(false);


            return answer.GetAnswerObject<DataResult>();
        }

        /// <summary>
        /// Uses the same list path as the overload above, but narrows the list by a parent element
        /// instead of sending used ids.
        /// </summary>
        public async Task<DataResult> GetCollection(string textFilter,List<string> types ,IObjectFinderElement parent, int start, int count)
        {
            IRequestAnswer answer = await requestService.ExecuteAsync
                (new RequestQuery(RequestQueryType.GET)
                .AddPath("members", "list")
                .AddArgument("filter", textFilter)
                .AddArgument("start", start)
                .AddArgument("count", count)
                .AddArgument("types", types.ToList())
                .AddArgument("parent", parent)).ConfigureAwait(false);


            return answer.GetAnswerObject<DataResult>();
        }

        public IEnumerable<IObjectFinderElement> GetMembers(IObjectFinderElement element)
        {
            // Uses PUT on the same "members" path as AddMember, and is told apart only by its
            // single "elem" argument in place of "elem1" and "elem2".
            var req = new RequestQuery(RequestQueryType.PUT).AddPath("members")
                .AddArgument("elem", element);
            // Reading Result blocks the calling thread until the request finishes, and a failure
            // comes back wrapped in an AggregateException.
            var res = requestService.ExecuteAsync(req).Result;
            return res.GetAnswerObject<IEnumerable<IObjectFinderElement>>();
        }

        public bool AddMember(IObjectFinderElement elem1, IObjectFinderElement elem2)
        {
            var req = new RequestQuery(RequestQueryType.PUT).AddPath("members")
                .AddArgument("elem1", elem1)
                .AddArgument("elem2", elem2);
            var res = requestService.ExecuteAsync(req).Result;
            return res.GetAnswerObject<bool>();
        }

        public bool RemoveMember(IObjectFinderElement elem1, IObjectFinderElement elem2)
        {
            // Sends the same arguments as AddMember; only the DELETE verb marks this request as a
            // removal.
            var req = new RequestQuery(RequestQueryType.DELETE).AddPath("members")
                .AddArgument("elem1", elem1)
                .AddArgument("elem2", elem2);
            var res = requestService.ExecuteAsync(req).Result;
            return res.GetAnswerObject<bool>();
        }
    }
}
