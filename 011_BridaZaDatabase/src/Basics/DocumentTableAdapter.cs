/*
 * Creates a badania table adapter that runs on the caller's connection and transaction, both taken
 * from an IConnectionParameters.
 */
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Basics
{
    public class DocumentTableAdapter : DocumentsTableAdapters.badaniaTableAdapter
    {
        public DocumentTableAdapter(IConnectionParameters cp)
        {
            this.Connection=cp.Connection;
            this.Transaction=cp.Transaction; 
        }
    }
}
