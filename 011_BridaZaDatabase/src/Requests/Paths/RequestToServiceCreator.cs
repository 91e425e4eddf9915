/*
 * Entry point that routes a request by its first path segment. SendQuery wraps the query, answer
 * sink and session factory into one RequestQueryAndTransferAnswer, removes the first segment and
 * constructs the matching handler. That handler's constructor does all the work and writes the
 * answer, and the object is then dropped. Later segments stay on the query for the handler to use
 * up.
 */
using BridaZa.Stuff.Services;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Linq;
using NHibernate.Type;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Stuff.Providers.Database;
using System.Net;
using NHibernate.Criterion;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Stuff.Providers;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Entities.Documents;

namespace BridaZa.Database.Requests.Paths;

public class RequestToServiceCreator
{
    public ISessionFactory SessionFactory{get;}

    public IRequestServiceFactory RequestServiceFactory { get; }

    public RequestToServiceCreator(ISessionFactory sessionFactory,  IRequestServiceFactory requestServiceFactory)
    {
        this.SessionFactory = sessionFactory;
        this.RequestServiceFactory = requestServiceFactory;
    }

    public void SendQuery(IRequestQuery requestQuery, ITransferServiceAnswer transferAnswer)
    {
        Analysis(requestQuery, transferAnswer);
    }

    private void Analysis(IRequestQuery rq, ITransferServiceAnswer transferAnswer)
    {
        var queryAndResult = new RequestQueryAndTransferAnswer(rq, transferAnswer, SessionFactory);

        // A null segment matches no case and falls through to the default 404 answer.
        string? path = rq.GetAndRemoveFirstElementPath();

        switch (path)
        {
            // Only the "user" handler also receives the request service factory.
            case "user":
                new PathEmployee(queryAndResult, RequestServiceFactory);
                break;
            case "dictionary":
                new PathDictionary(queryAndResult);
                break;
            case "patient":
                new PathPatient(queryAndResult);
                break;
            case "setting":
                new PathSetting(queryAndResult);
                break;
            case "members":
                new PathMember(queryAndResult);
                break;
            case "document":
                new PathDocument(queryAndResult);
                break;
            case "document_note":
                new PathDocumentNote(queryAndResult);
                break;
            default:
                // Unknown segments are answered with 404 and the segment appended to the message.
                // No session or transaction is opened for them.
                queryAndResult.AddAnswer(HttpStatusCode.NotFound, "Błędny adres " + path);
                break;
        }
    }
}
