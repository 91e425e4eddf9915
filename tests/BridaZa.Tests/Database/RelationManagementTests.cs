/*
 * Drives RelationManagement against the fixture's database through a stub web service that
 * supplies only the session factory. One saved team and the id 999, which no stored row holds, are
 * passed to each of the six link setters.
 */
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Services;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Database.Structure;
using NHibernate;
using System.Threading.Tasks;
using Xunit;

namespace BridaZa.Tests.Database
{
    /// <summary>
    /// Linking a stored team to a patient group or an employee that the database does not hold
    /// adds no link and does not fail.
    /// </summary>
    public class RelationManagementTests
    {
        /// <summary>
        /// Managment returns null, and the test fills only SessionFactory.
        /// </summary>
        private class WebService : IBridaZaWebService
        {
            public ISessionFactory SessionFactory { get; init; }
            public IWebServiceManagement Managment => null;
        }

        [Fact]
        public async Task ALinkToAMissingGroupOrEmployeeIsSkipped()
        {
            using var db = new DatabaseFixture();
            var team = new EmployeeTeam { Status = 1 };
            db.Save(team);
            var relations = new RelationManagement(new WebService { SessionFactory = db.SessionFactory });

            // There is no assertion, so the test passes as long as each of these awaited calls
            // returns without throwing.
            await relations.SetEmployeeTeamToPatientGroupRelationAsync(team.Id, 999);
            await relations.SetEmployeeToEmployeeTeamRelationAsync(999, team.Id);
            await relations.SetEmployeeToPatientGroupRelationAsync(999, 999);
            await relations.SetPatientToEmployeeRelationAsync(999, 999);
            await relations.SetPatientToEmployeeTeamRelationAsync(999, team.Id);
            await relations.SetPatientToPatientGroupRelationAsync(999, 999);
        }
    }
}
