/*
 * Seeds the job-title dictionary into a fresh test database and checks that the member finder
 * offers the seeded specialist titles. The model fills its table from the initial-values file, and
 * an SQLite adapter writes those rows into dict_job_title. MemberRepository.GetCollection then
 * lists the ObjectFinderSpecialist elements, first 20, with no search text and no primary element.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Tests.Database;
using KDictionaries.Models;
using KDictionaries.Models.Initialization;
using Prism.Events;
using Xunit;

namespace BridaZa.Tests.KDictionaries
{
    public class SeededJobTitlesTests
    {
        [Fact]
        public async Task SeededSpecialistJobTitlesAreOfferedByTheMemberFinder()
        {
            // A new database's job titles, seeded as InitializationFacade seeds them and stored as
            // their rows stand; the group and patient access finder lists the active specialists.
            using var db = new DatabaseFixture();
            var jobTitles = new JobTitlesModel(new EventAggregator());
            jobTitles.AddInitialValues(KDictionaryInitialValues.ReadDataFile(InitialPackageKind.None));
            // The command builder derives the INSERT from this SELECT, so Update inserts every row
            // the model added. The builder has to exist while Update runs, which the nested usings
            // ensure.
            using (var session = db.SessionFactory.OpenSession())
            using (var adapter = new SQLiteDataAdapter("SELECT id, name, kind, status FROM dict_job_title", (SQLiteConnection)session.Connection))
            using (new SQLiteCommandBuilder(adapter))
                adapter.Update(jobTitles.Table);

            var found = await db.Repository<MemberRepository>().GetCollection(null, new List<string> { nameof(ObjectFinderSpecialist) }, (IEnumerable<IObjectFinderElement>)null, 0, 20);

            Assert.Equal(new[] { "Logopeda", "Pedagog", "Psycholog" }, found.Items.Select(x => x.Name));
        }
    }
}
