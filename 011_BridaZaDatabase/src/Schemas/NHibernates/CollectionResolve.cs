/*
 * Carries one page of query results as built by CollectionsDB.GetList: the converted items, the
 * start row the page was read from, and the row count from the query.
 */
using BridaZa.Database.Schemas.Entities;

using System.Collections.Generic;

namespace BridaZa.Database.Schemas.NHibernates
{
    public class CollectionResolve<T>
        where T : IEntityId
    {
        public List<T> Collections { get; set; } = new List<T>();

        public int StartRow { get; }

        public int NumberOfRows { get; }

        public CollectionResolve(List<T> collection, int startRow, int numberOfRows)
        {
            // Replaces the default empty list, so a null argument leaves Collections null.
            Collections = collection;
            StartRow = startRow;
            NumberOfRows = numberOfRows;
        }
    }
}
