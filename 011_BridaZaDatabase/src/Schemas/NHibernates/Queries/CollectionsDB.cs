/*
 * Reads one page of entities and returns it as transfer objects inside a CollectionResolve. Given
 * ids are left out, Skip and Take cut the page, and each entity is converted into a new DATA
 * object. When the requested start lies past the row count, the method calls itself again with the
 * start of the last page.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Transfers;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
    static class CollectionsDB
    {
        #region Pobieranie danych rekordów

        /// <summary>
        /// Zwraca listę rekordów encji wybranego typu DATA w ramach wynikowej kolekcji.
        /// </summary>
        public static CollectionResolve<DATA> GetList<ENTITY, DATA>( ISession session, int start, int count, string filter, IEnumerable<Int64> usedIds )
            where ENTITY : class, IEntityId
            where DATA : TransferData<ENTITY>
        {
            string[] splitValues = filter?.Split( ' ' );

            IQueryOver<ENTITY, ENTITY> queryOver = session.QueryOver<ENTITY>();

            if( usedIds != null )
                queryOver = queryOver.And( Restrictions.Not( Restrictions.In( "Id", usedIds.ToArray() ) ) );

            // start counts from 1: start 11 with count 10 skips 10 rows and reads rows 11 to 20.
            queryOver = ( IQueryOver<ENTITY, ENTITY> )queryOver.Skip( start - 1 ).Take( count );

            List<DATA> items = new List<DATA>();

            foreach( ENTITY entity in queryOver.List() )
            {
                // DATA is created by reflection from its own assembly, which needs a public
                // parameterless constructor; FillToTransfer then copies the entity into it.
                DATA transferData = ( DATA )typeof( DATA ).Assembly.CreateInstance( typeof( DATA ).FullName );
                transferData.FillToTransfer( entity );

                items.Add( transferData );
            }

            // Musi być taki warunek lub filtry, lub strony lub coś.
            if( start > 0 )
                if( start > queryOver.RowCount() )
                {
                    // Moves start to the last page. RowCount 25 and count 10 give start 16, which
                    // reads rows 16 to 25 and passes the check on the next call. With RowCount 0,
                    // start becomes 0 and the start > 0 test ends the recursion.
                    start = Math.Max( 0, queryOver.RowCount() - count + 1 );
                    return GetList<ENTITY, DATA>( session, start, count, filter, usedIds );
                }

            return new CollectionResolve<DATA>( items, start, queryOver.RowCount() );
        }
        #endregion
    }
}
