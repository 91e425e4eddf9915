/*
 * Reads dictionary entities through the session's LINQ provider. In the methods with an all flag,
 * true returns every row and false keeps only rows with Status != 0. The results are deferred
 * queries, so they run when enumerated and need the session to be open at that point.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Dictionaries;

using BridaZa.Stuff.General;
using NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
	public class DictionariesDB
	{
		internal DictionaryAgeGroup GetAgeGroupById( ISession session, long id )
		{
			// Returns null when no age group has this id.
			return session.Query<DictionaryAgeGroup>().Where( x => x.Id == id ).FirstOrDefault();
		}

		internal IEnumerable<DictionaryBranch> GetDictionaryBranchAllAccess( ISession session, bool all = false )
		{
			return
				all ?
			
				session.Query<DictionaryBranch>()
				:
				session.Query<DictionaryBranch>().Where(x => x.Status != 0);
		}

		internal IEnumerable<DictionaryRoom> GetDictionaryAllRooms( ISession session, bool all = false )
		{
			return
				all ?

				session.Query<DictionaryRoom>()
				:
				session.Query<DictionaryRoom>().Where( x => x.Status != 0 );
		}

		internal IEnumerable<DictionaryEmployeeTeam> GetDictionaryEmployeeTeam( ISession session, bool all = false )
		{
			return
				all ?

				session.Query<DictionaryEmployeeTeam>()
				:
				session.Query<DictionaryEmployeeTeam>().Where( x => x.Status != 0 );
		}

		internal IEnumerable<DictionarySpecialistGroup> GetDictionarySpecialistGroups( ISession session, bool all = false )
		{
			return
				all ?

				session.Query<DictionarySpecialistGroup>()
				:
				session.Query<DictionarySpecialistGroup>().Where( x => x.Status != 0 );
		}

        /// <summary>
        /// Returns the unfiltered query as IQueryable, so callers can add Where or paging clauses
        /// that still become part of the SQL.
        /// </summary>
        internal IQueryable<DictionaryJobTitle> GetDictionaryProfessions(ISession session)
        {
            return session.Query<DictionaryJobTitle>();
        }



        internal IEnumerable<DictionaryJobTitle> GetDictionaryProfession( ISession session, bool all = false )
		{
			return
				all ?

				session.Query<DictionaryJobTitle>()
				:
				session.Query<DictionaryJobTitle>().Where( x => x.Status != 0 );
		}

		/// <summary>
		/// No status filter here: every age group is returned.
		/// </summary>
		internal IEnumerable<DictionaryAgeGroup> GetDictionaryAgeGroups( ISession session )
		{
			return session.Query<DictionaryAgeGroup>();
		}
	}
}
