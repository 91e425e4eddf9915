/*
 * Runs the employee repository's certificate and login checks against a temporary SQLite file
 * whose tables come from the assembly's Fluent NHibernate mappings. MappingTypes collects the
 * mapping classes, and NHibernate is configured with them before the schema is created. Two
 * employees are then saved, and each check goes through a new repository obtained via
 * RequestForDatabase. The database file is deleted in finally, so it goes even when an assertion
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using BridaZa.Database.Requests;
using BridaZa.Database.Requests.Paths;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Repositories;
using FluentNHibernate;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate.Linq;
using NHibernate.Tool.hbm2ddl;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    /// <summary>
    /// The employee repository calls the profile makes (certificate saved for the lack-certificate
    /// window, login and certificate uniqueness, existing login), on the project's own mappings over
    /// SQLite.
    /// </summary>
    public class EmployeeProfileDbTests
    {
        /// <summary>The assembly's mappings; its WPF types don't load here, so the loadable ones are taken.</summary>
        private static Type[] MappingTypes()
        {
            Type[] types;
            // GetTypes throws ReflectionTypeLoadException when any type fails to load, and that
            // exception's Types array holds null for each failed type. Those nulls are dropped so
            // the mappings that did load can still be used.
            try { types = typeof(Employee).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
            // Fluent NHibernate adds mappings by type, so abstract classes and open generic
            // definitions are left out and only concrete IMappingProvider types are kept.
            return types.Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && typeof(IMappingProvider).IsAssignableFrom(x)).ToArray();
        }

        [Fact]
        public async Task CertificateAndLoginChecks()
        {
            // A new GUID in the file name keeps runs from sharing, or tripping over, a database
            // file left by another run.
            string file = Path.Combine(Path.GetTempPath(), $"bridaza-employees-{Guid.NewGuid():N}.db");
            try
            {
                var cfg = Fluently.Configure()
                    .Database(SQLiteConfiguration.Standard.UsingFile(file))
                    .Mappings(m => MappingTypes().ToList().ForEach(x => m.FluentMappings.Add(x)))
                    .BuildConfiguration();
                // The first argument turns off printing the DDL script and the second executes it,
                // so the tables exist before any session opens.
                new SchemaExport(cfg).Create(false, true);
                var factory = cfg.BuildSessionFactory();
                var anna = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", Password = "x", Role = "User", DateCreated = DateTime.Now };
                var ewa = new Employee { FirstName = "Ewa", LastName = "Lis", UserName = "ewa", Password = "y", Role = "User", DateCreated = DateTime.Now };
                using (var session = factory.OpenSession())
                {
                    session.Save(anna);
                    session.Save(ewa);
                    // Flush sends both inserts before this session closes, so the rows are there
                    // when the repository reads them through its own sessions.
                    session.Flush();
                }
                var creator = new RequestToServiceCreator(factory, null);
                // A local function, so every check below asks for a fresh repository instead of
                // sharing one.
                EmployeeRepository Repository() => new RequestForDatabase(creator).GetRepository<EmployeeRepository>();

                Assert.True((await Repository().AddNewCertificateNumber(anna.Id, "KOZE", "12/2020")).IsSuccessStatusCode);
                // An empty number for a document type that already has one must be refused with
                // BadRequest. The query that follows shows the stored "12/2020" was left in place.
                Assert.Equal(HttpStatusCode.BadRequest, (await Repository().AddNewCertificateNumber(anna.Id, "KOZE", "")).Code);

                using (var session = factory.OpenSession())
                    Assert.Equal("12/2020", session.Query<EmployeeCertificate>().Single(x => x.Employee.Id == anna.Id && x.DocumentType == "KOZE").CertificateNumber);
                // Ewa asks about Anna's number padded with spaces and gets Anna's full name back,
                // so leading and trailing spaces must not hide a taken number.
                Assert.Equal("Anna Nowak", Repository().CheckCertificateIsUsed(ewa.Id, " 12/2020 ").GetAnswerObject<string>());
                // Anna asking about her own number gets null, so the owner's own row is left out
                // of the check.
                Assert.Null(Repository().CheckCertificateIsUsed(anna.Id, "12/2020").GetAnswerObject<string>());
                // "EWA" finds the login "ewa", so login uniqueness is expected to ignore case, and
                // the answer is the other employee's full name.
                Assert.Equal("Ewa Lis", Repository().CheckLoginIsUsed(anna.Id, "EWA").GetAnswerObject<string>());
                // ExitingName answers true for a login that is stored and false for one that is
                // not.
                Assert.True((await Repository().ExitingName("anna")).GetAnswerObject<bool>());
                Assert.False((await Repository().ExitingName("ola")).GetAnswerObject<bool>());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
