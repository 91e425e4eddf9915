/*
 * Builds a private in-memory SQLite database for one test and gives it the program's
 * FluentNHibernate class maps, found by reflection over the RequestServiceFactory assembly. The
 * schema is exported while the session factory is configured. The fixture then serves as the
 * IRequestServiceFactory for its own RequestToServiceCreator, so repositories taken through
 * Prepare or Repository run on that database. Save seeds rows in one committed transaction.
 * Dispose closes the factory and then the keeper connection, and closing the keeper ends the
 * database.
 */
using BridaZa.Database.Requests;
using BridaZa.Database.Requests.Paths;
using BridaZa.Stuff.Services;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Tool.hbm2ddl;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace BridaZa.Tests.Database
{
    /// <summary>
    /// The program's own FluentNHibernate mappings over a SQLite database in memory, joined to the
    /// request routing as RequestServiceFactory joins them over SQL Server.
    /// </summary>
    public sealed class DatabaseFixture : IRequestServiceFactory, IDisposable
    {
        /// <summary>
        /// A shared-cache in-memory SQLite database lasts only while some connection to it is open.
        /// This connection stays open for the fixture's whole lifetime.
        /// </summary>
        private readonly SQLiteConnection keeper;
        public ISessionFactory SessionFactory { get; }
        public RequestToServiceCreator Creator { get; }
        public NHibernate.Cfg.Configuration Configuration { get; private set; }

        public DatabaseFixture()
        {
            // The Guid gives each fixture its own database name, so parallel fixtures never share
            // tables. "cache=shared" lets every session's connection reach this same database.
            string cs = $"FullUri=file:db{Guid.NewGuid():N}?mode=memory&cache=shared";
            keeper = new SQLiteConnection(cs);
            keeper.Open();
            Type[] types;
            Assembly asm = typeof(RequestServiceFactory).Assembly;
            // GetTypes throws if any type fails to load. The types that did load are taken from
            // the exception, with the nulls left out.
            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var maps = types.Where(IsMap).ToList();
            SessionFactory = Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.ConnectionString(cs).IsolationLevel(System.Data.IsolationLevel.ReadCommitted))
                .Mappings(m => maps.ForEach(t => m.FluentMappings.Add(t)))
                .ExposeConfiguration(cfg => { Configuration = cfg; new SchemaExport(cfg).Execute(false, true, false, keeper, null); })
                .BuildSessionFactory();
            Creator = new RequestToServiceCreator(SessionFactory, this);
        }

        private static bool IsMap(Type t)
        {
            // This matches only classes whose direct base type is ClassMap<T>. Any failure while
            // reading the type counts as not a map.
            try { return t.Namespace?.StartsWith("BridaZa.Database") == true && t.BaseType?.Name == "ClassMap`1"; }
            catch { return false; }
        }

        public IRequestService Prepare() => new RequestForDatabase(Creator);

        public T Repository<T>() where T : BridaZa.Stuff.Providers.Database.IDatabaseRepository => Prepare().GetRepository<T>();

        /// <summary>
        /// Every entity goes into one transaction. If a Save throws, Commit is never reached and
        /// disposing the transaction leaves nothing stored.
        /// </summary>
        public void Save(params object[] entities)
        {
            using ISession session = SessionFactory.OpenSession();
            using ITransaction tx = session.BeginTransaction();
            foreach (object e in entities) session.Save(e);
            tx.Commit();
        }

        public void Dispose()
        {
            // The session factory is closed before the keeper, because closing the keeper drops
            // the in-memory database.
            SessionFactory.Dispose();
            keeper.Dispose();
        }
    }
}
