/*
 * Handles document requests inside one session and transaction. A GET with an "Id" argument loads
 * that document, and a PUT with a DocumentData body updates it; the result object is added as the
 * answer in both cases. Any other request type, or a PUT without data, throws, and the exception
 * becomes a 500 answer.
 */
using System;
using System.Net;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Stuff.Providers.Database;


namespace BridaZa.Database.Requests.Paths
{
    public class PathDocument
    {
        private RequestQueryAndTransferAnswer _rfd;
        private IRequestQuery _rq;
        public PathDocument(RequestQueryAndTransferAnswer queryAndResult)
        {
            _rfd = queryAndResult;
            _rq = queryAndResult.RequestQuery;
            // Unlike PathDictionary, the path element does not pick the action here; it only
            // appears in the error messages, and the request type decides what runs.
            string key = _rq.GetAndRemoveFirstElementPath();
            using var session = _rfd.SessionFactory.OpenSession();
            using var tx = session.BeginTransaction();
            session.FlushMode = NHibernate.FlushMode.Commit;
            bool failed = false;
            try
            {
                switch (_rq.RequestType)
                {
                    case RequestQueryType.GET:
                        // A GET without "Id" adds no answer at all, and the transaction still
                        // commits.
                        if (_rq.HasArgument("Id"))
                        {
                            DocumentDB documentDB = new DocumentDB();
                            var result = documentDB.GetDocument(session, _rq.GetArgument<long>("Id"));
                            _rfd.AddAnswer(result);
                        }
                        break;
                    case RequestQueryType.PUT:
                        // When the body is missing or does not deserialize to a document, control
                        // falls through to the throw below and the caller receives a 500 answer.
                        DocumentData? document = _rq.GetData<DocumentData>();
                        if (document != null)
                        {
                            DocumentDB documentDB = new DocumentDB();
                            var result = documentDB.UpdateDocument(session, document);
                            _rfd.AddAnswer(result);
                            break;
                        }
                        throw new Exception("Brak obsługi żądania " + key + " dla dokumentów.");
                    default:
                        throw new Exception("Brak obsługi żądania " + key + " dla dokumentów.");
                }
            }
            catch (Exception ex)
            {
                // Errors become a 500 answer; the transaction is rolled back by the finally
                // block.
                failed = true;
                _rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
            }
            finally
            {
                if (failed)
                    tx?.Rollback();
                else
                    tx?.Commit();
            }
        }
    }
}
