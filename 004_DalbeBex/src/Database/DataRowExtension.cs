/*
 * Finds the DataRowView that wraps a row by scanning its table's default view; it returns null
 * when the row is missing from that view or filtered out.
 */
using System.Data;
using System.Linq;

namespace DalbeBex.Database {
	public static class DataRowExtension {
		public static DataRowView GetDataRowView(this DataRow dataRow)
		{
			if (dataRow == null)
				return null;
			return dataRow.Table.DefaultView.Cast<DataRowView>().Where(x => x.Row == dataRow).FirstOrDefault();
		}
	}
}
