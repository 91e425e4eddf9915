/*
 * Turns NHibernate result tuples into one DataTable. TransformTuple runs for each row: on its
 * first call it builds the columns from the aliases, and it returns a detached row. TransformList
 * then adds all rows to the table and returns a one-item list holding it. The table is kept in a
 * field, so a reused instance keeps its earlier columns and rows.
 */
using NHibernate.Transform;

using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates
{
	public class DataTableResultTransformer : IResultTransformer
	{
		private DataTable dataTable;

		public IList TransformList( IList collection )
		{
			collection.Cast<DataRow>().ToList().ForEach( ( DataRow dataRow ) => { dataTable.Rows.Add( dataRow ); } );

			// With no tuples no table was built: the empty collection skips the loop and a new
			// empty DataTable is returned.
			return new List<DataTable>() { dataTable ?? new DataTable() };
		}

		public object TransformTuple( object[] tuple, string[] aliases )
		{
			CreateDataTable( aliases );

			return FillDataRow( tuple, aliases );
		}

		private DataRow FillDataRow( object[] tuple, string[] aliases )
		{
			DataRow dataRow = dataTable.NewRow();

			// Each value comes from the tuple slot at the alias's first index: with aliases
			// {"Id","Name"}, column "Name" gets tuple[1].
			aliases.ToList().ForEach( ( alias ) => { dataRow[alias] = tuple[ System.Array.FindIndex( aliases, ( string colName ) => colName == alias ) ]; } );

			return dataRow;
		}

		private void CreateDataTable( IEnumerable<string> aliases )
		{
			if ( this.dataTable == null )
			{
				this.dataTable = new DataTable();
				aliases.ToList().ForEach( ( alias ) => { this.dataTable.Columns.Add( alias ); } );
			}
		}
	}
}
