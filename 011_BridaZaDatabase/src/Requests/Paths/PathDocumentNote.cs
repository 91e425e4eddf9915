/*
 * Answers a document-note request entirely inside the constructor. It takes the first path element
 * off the request, opens a session and transaction from the request's session factory, and routes
 * by request type. GET looks a note up by Id or, failing that, by Document.Id. PUT updates the
 * note carried as request data. Each result or error message goes into the same request-and-answer
 * object.
 */
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Transfers.Documents;
using NHibernate;
using System;
using System.Net;

namespace BridaZa.Database.Requests.Paths
{
    public class PathDocumentNote
    {
        RequestQueryAndTransferAnswer _rfd;
        IRequestQuery _rq;
        
        public PathDocumentNote(RequestQueryAndTransferAnswer queryAndResult)
        {
            _rfd = queryAndResult;
            _rq = queryAndResult.RequestQuery;
            // Removing the first element advances the request's path; the removed value is used
            // only in the error messages.
            string path = _rq.GetAndRemoveFirstElementPath();
            using (var session = _rfd.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                // With commit flush mode, pending changes reach the database only at Commit, so
                // the rollback paths leave nothing written.
                session.FlushMode = FlushMode.Commit;
                try
                {
                    if(_rq.RequestType == RequestQueryType.GET)
                    {
                        // Id takes precedence when both arguments are present; a GET with neither
                        // adds no answer and still commits.
                        if(_rq.HasArgument("Id"))
                        {
                            DocumentNoteDB documentNoteDB = new DocumentNoteDB();
                            DocumentNoteData data = documentNoteDB.GetDocumentNote(session, _rq.GetArgument<long>("Id"));
                            _rfd.AddAnswer(data);
                        }
                        else if (_rq.HasArgument("Document.Id"))
                        {
                            DocumentNoteDB documentNoteDB = new DocumentNoteDB();
                            DocumentNoteData data = documentNoteDB.GetDocumentNoteByIdDocument(session, _rq.GetArgument<long>("Document.Id"));
                            _rfd.AddAnswer(data);
                        }
                    }
                    else if(_rq.RequestType == RequestQueryType.PUT)
                    {
                        DocumentNoteData data = _rq.GetData<DocumentNoteData>();
                        // A PUT without note data gets the same unsupported-request message as
                        // other request types.
                        if(data != null)
                        {
                            DocumentNoteDB documentNoteDB = new DocumentNoteDB();
                            DocumentNoteData back = documentNoteDB.UpdateDocumentNote(session, data);
                            _rfd.AddAnswer(back);
                        }
                        else
                        {
                            _rfd.AddAnswer($"Brak obsługi żądania {path} dla dokumentów notatki.");
                            transaction.Rollback();
                        }
                    }
                    else
                    {
                        _rfd.AddAnswer($"Brak obsługi żądania {path} dla dokumentów notatki.");
                        transaction.Rollback();
                    }
                    // The rollback branches end the transaction, so this commits only when no
                    // branch rolled back.
                    if (transaction.IsActive)
                        transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Any exception becomes a 500 answer carrying the exception message, and the
                    // work is rolled back.
                    _rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
                    transaction.Rollback();
                }
            }
        }
    } 
}
