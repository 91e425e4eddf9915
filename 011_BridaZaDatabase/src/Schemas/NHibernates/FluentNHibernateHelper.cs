/*
 * Opens an NHibernate session against SQL Server from a connection string, using the fluent
 * mappings found in the assembly that holds Employee.
 */
using System;

using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Documents;

using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

using Environment = NHibernate.Cfg.Environment;

namespace BridaZa.Database.Schemas.NHibernates
{
	internal class FluentNHibernateHelper
	{
		#region SqlServer

		public static ISession OpenSession( string connectionString )
		{
			// A new session factory is built on every call and not kept. ShowSql logs the
			// generated SQL, and SchemaExport.Create(false, false) neither prints nor runs the
			// schema script.
			ISessionFactory sessionFactory = FluentNHibernate.Cfg.Fluently.Configure()
				 .Database( FluentNHibernate.Cfg.Db.MsSqlConfiguration.MsSql2012
				 .ConnectionString( connectionString )
				 .ShowSql() )
				 .Mappings( m => m.FluentMappings
				 .AddFromAssemblyOf<BridaZa.Database.Schemas.Entities.Employees.Employee>()
				 )
				 .ExposeConfiguration( cfg => new SchemaExport( cfg ).Create( false, false ) )
				 .BuildSessionFactory();

			

			return sessionFactory.OpenSession();
		}

		#endregion SqlServer
	}
}
