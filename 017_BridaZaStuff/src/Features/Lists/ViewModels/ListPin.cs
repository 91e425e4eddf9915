using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.Features.Lists.ViewModels
{
    /// <summary>
    /// Pins of a list: the rows the user pinned are kept in the table pins
    /// (id_document, table_name, id_user), which the lists' queries join for their IsPin column.
    /// </summary>
    public class ListPin
    {
        public IDatabaseProvider DatabaseProvider { get; }

        public ListPin(IDatabaseProvider databaseProvider)
        {
            DatabaseProvider = databaseProvider;
        }
    }
}
