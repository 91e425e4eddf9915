/*
 * Runs database queries for callers by queueing them, passing each one to RequestToServiceCreator,
 * and polling until its answer arrives. ExecuteAsync places a query in queres; SendQueries moves
 * each queued query into queresSended and sends it; the service answers through
 * ITransferServiceAnswer.AddAnswer, which drops the in-flight entry and stores the answer in
 * results. ExecuteAsync then copies that answer and removes it. The three dictionaries are read
 * and changed only while holding sync. Status is Waiting while anything is queued or in flight.
 * GetRepository creates repositories on first request and caches them.
 */
using BridaZa.Database.Requests.Paths;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BridaZa.Database.Requests
{
    public class RequestForDatabase : BindableBase, IRequestServiceExecute, IRequestService, ITransferServiceAnswer
    {
        public delegate void EventResultDBHandler(object sender, EventResultDBArgs e);

        private List<IDatabaseRepository>? repositories { get; } = new List<IDatabaseRepository>();
        RequestStatusEnum status;
        public RequestStatusEnum Status
        {
            get => status;
            private set => SetProperty(ref status, value);
        }
        /// <summary>
        /// The three dictionaries are keyed by query Guid: queued and not yet sent, sent and
        /// awaiting an answer, and answered but not yet collected.
        /// </summary>
        private Dictionary<Guid, IRequestQuery> queres = new Dictionary<Guid, IRequestQuery>();
        private Dictionary<Guid, IRequestQuery> queresSended = new Dictionary<Guid, IRequestQuery>();
        private Dictionary<Guid, IRequestAnswer> results = new Dictionary<Guid, IRequestAnswer>();
        private readonly object sync = new object();
        public RequestToServiceCreator RequestToServiceCreator { get; }


        public RequestForDatabase(RequestToServiceCreator requestToServiceCreator)
        {
            RequestToServiceCreator = requestToServiceCreator;

        }
        #region IRequestService
        void ITransferServiceAnswer.AddAnswer(Guid guid, IRequestAnswer answer)
        {
            lock (sync)
            {
                // A second answer for the same Guid replaces the first one.
                if (queresSended.ContainsKey(guid)) queresSended.Remove(guid);
                if (results.ContainsKey(guid)) results[guid] = answer;
                else results.Add(guid, answer);
            }
            UpdateStatus();
        }
        private void AddResultServer(IRequestQuery rq, ITransferData result)
        {
            // ReferenceLoopHandling.Ignore skips members that would loop back to an object already
            // being written, and TypeNameHandling.Auto writes a $type name where the runtime type
            // differs from the declared type.
            string answer = JsonConvert.SerializeObject(result,
            new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, TypeNameHandling = TypeNameHandling.Auto });
            IRequestAnswer requestAnswer = new RequestAnswer(HttpStatusCode.OK, answer);
            lock (sync)
            {
                if (queresSended.ContainsKey(rq.Guid)) queresSended.Remove(rq.Guid);
                if (results.ContainsKey(rq.Guid)) results[rq.Guid] = requestAnswer;
                else results.Add(rq.Guid, requestAnswer);
            }
            UpdateStatus();
        }
        private void RequestForDatabase_EventReturn(object? sender, EventResultDBArgs e)
        {
            lock (sync)
            {
                if (results.ContainsKey(e.Guid))
                {
                    var rq = results[e.Guid];
                    results.Remove(e.Guid);
                    var ans = new RequestAnswer(HttpStatusCode.OK, e.JsonDataResult);
                }
            }
            UpdateStatus();
        }
        private void SendQueries()
        {
            while (true)
            {
                IRequestQuery rq;
                lock (sync)
                {
                    // The lock is held for one item at a time, so SendQuery runs outside it and an
                    // answer callback that locks sync does not have to wait for this loop.
                    if (queres.Count == 0) break;
                    // Dictionary order is not defined, so any queued query may go next, including
                    // queries queued by other callers.
                    rq = queres.FirstOrDefault().Value;
                    queres.Remove(rq.Guid);
                    queresSended.Add(rq.Guid, rq);
                }
                RequestToServiceCreator.SendQuery(rq, this);
            }
        }
        private async Task DispatchAndWaitAsync(Guid guid)
        {
            SendQueries();
            int i = 0;
            while (!HasResult(guid))
            {
                i++;
                // The loop checks, then waits 100 ms. The 51st failed check throws, so a query
                // gets about 50 waits, roughly 5 seconds, before the exception reaches the caller
                // of ExecuteAsync.
                if (i > 50) throw new Exception("Brak wyników :(");
                await Task.Delay(100).ConfigureAwait(false);
            }
        }
        private bool HasResult(Guid guid)
        {
            lock (sync) return results.ContainsKey(guid);
        }
        public async Task<IRequestAnswer> ExecuteAsync(IRequestQuery requestQuery)
        {
            lock (sync) queres.Add(requestQuery.Guid, requestQuery);
            UpdateStatus();
            await DispatchAndWaitAsync(requestQuery.Guid).ConfigureAwait(false);
            IRequestAnswer answer = null;
            lock (sync)
            {
                if (results.ContainsKey(requestQuery.Guid))
                {
                    // The stored answer is copied into a new RequestAnswer and then removed, so
                    // results keeps only answers that have not been collected yet.
                    answer = new RequestAnswer(results[requestQuery.Guid].Code, results[requestQuery.Guid].PlainAnswerInJSON);
                    results.Remove(requestQuery.Guid);
                }
            }

            UpdateStatus();
            return answer;
        }

        public T GetRepository<T>() where T : IDatabaseRepository
        {
            // A cached repository is matched by type. On a miss, an interface T is built from the
            // first type in this assembly that implements it, and a class T is built directly.
            var repo = repositories.Find(x => x is T);
            if (repo == null)
            {
                if (typeof(T).IsInterface)
                {
                    var types = Assembly.GetExecutingAssembly().GetTypes().Where(x => x.GetInterfaces().Contains(typeof(T)));
                    if (types.Any()) repo = Schemas.Repositories.RepositoryCreator.CreateRepository<T>(types.First(), this);
                }
                else repo = Schemas.Repositories.RepositoryCreator.CreateRepository<T>(this);
                repositories.Add(repo);
            }
            // The cast goes through object because the compiler cannot convert IDatabaseRepository
            // straight to the generic T.
            return (T)(object)repo;
        }
        void UpdateStatus()
        {
            bool waiting;
            // The counts are read under the lock, but Status is set after it is released, so
            // BindableBase raises its change notification without sync held.
            lock (sync) waiting = queres.Count > 0 || queresSended.Count > 0;
            if (waiting) Status = RequestStatusEnum.Waiting;
            else Status = RequestStatusEnum.None;
        }

        #endregion
    }
}
