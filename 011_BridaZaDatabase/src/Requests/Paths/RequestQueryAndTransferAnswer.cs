/*
 * Bundles a request, the sink its answers go to and the session factory, so handlers pass a single
 * object around. Every answer is serialized to JSON with the request query's shared settings and
 * stored under the request's Guid. The one-argument overload sends status 200.
 */
using BridaZa.Database.Schemas.NHibernates;
using BridaZa.Stuff.Providers.Database;
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Dialect.Function;
using System;
using System.Net;

namespace BridaZa.Database.Requests.Paths;

public class RequestQueryAndTransferAnswer
{
    public IRequestQuery RequestQuery { get; }
    public ITransferServiceAnswer TransferServiceAnswer { get; }
    public ISessionFactory SessionFactory { get; }

    public RequestQueryAndTransferAnswer(IRequestQuery requestQuery, ITransferServiceAnswer transferServiceResult, ISessionFactory sessionFactory)
    {
        this.RequestQuery = requestQuery;
        this.TransferServiceAnswer = transferServiceResult;
        this.SessionFactory = sessionFactory;
    }

    public void AddAnswer<T>(T result)
    {
        AddAnswer(HttpStatusCode.OK, result);
    }

    public void AddAnswer<T>(HttpStatusCode code, T result)
    {
        // Plain strings are serialized too, so an error message arrives as a quoted JSON string.
        string content = JsonConvert.SerializeObject(result, BridaZa.Database.Requests.RequestQuery.JsonSerializerSettings);
        var answer = new RequestAnswer(code, content);
        TransferServiceAnswer.AddAnswer(RequestQuery.Guid, answer);
    }
}
