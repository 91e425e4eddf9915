/*
 * Reads or updates the organizational unit settings inside one session and transaction. The next
 * path segment is removed from the request but used only in error messages, so every sub-path is
 * handled the same way. GET answers the repository's current unit, and PUT with a body saves it
 * and answers the result. A PUT without a body, or any other request type, throws, and the catch
 * turns this into a 500 answer.
 */
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.NHibernates;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Net;

namespace BridaZa.Database.Requests.Paths;

public class PathSetting
{
    private RequestQueryAndTransferAnswer rfd;
    private IRequestQuery rq;
    
    public PathSetting(RequestQueryAndTransferAnswer queryAndResult)
    {
        rfd = queryAndResult;
        rq = queryAndResult.RequestQuery;
        string? path = rq.GetAndRemoveFirstElementPath();

        using (ISession session = rfd.SessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            // Changes are flushed only at commit, so the rollback in the catch leaves nothing
            // written.
            session.FlushMode = FlushMode.Commit;
            try
            {
                if (rq.RequestType == RequestQueryType.GET)
                {
                    OrganizationalUnitDB repo = new OrganizationalUnitDB();

                    var organizationUnit = repo.GetOrganizationUnit(session);
                    rfd.AddAnswer(organizationUnit);
                }
                else if(rq.RequestType == RequestQueryType.PUT)
                {
                    var organizationUnit = rq.GetData<BridaZa.Database.Schemas.Transfers.OrganizationalUnits.OrganizationalUnitData>();
                    if (organizationUnit != null)
                    {
                        OrganizationalUnitDB repo = new OrganizationalUnitDB();

                        var resultOrganizationUnit = repo.UpdateOrganizationalUnit(session, organizationUnit);
                        rfd.AddAnswer(resultOrganizationUnit);
                    }
                    else throw new Exception("Brak obsługi żądania " + path + " dla ustawień.");
                }
                else throw new Exception("Brak obsługi żądania " + path + " dla ustawień.");
            }
            catch (Exception ex)
            {
                // A failure returns status 500 with the message and rolls back whatever the
                // session holds, so the finally block has nothing left to commit.
                if (transaction.IsActive) transaction.Rollback();
                rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
            }
            finally
            {
                // Commits only when the catch did not roll back, that is, after a successful GET
                // or PUT.
                if (transaction.IsActive) transaction.Commit();
            }
        }
    }
}
