/*
 * Reports whether the dictionaries are initialized and initializes them for a given package kind.
 * Each call opens its own owner-level connection from the injected factory and disposes of it when
 * done. ShowWizardWindow opens the modal wizard with this model, so the wizard can call back into
 * these methods, and returns true only when the wizard closes itself.
 */
using KDictionaries.Database;
using KDictionaries.Models.Initialization;
using BridaZa.Database.Connection;
using System.Windows;

namespace BridaZa.ElementySystemu.Database.Initialization
{
    public class DatabaseInitializeModel
    {
        public IConnectionStringFactory ConnectionStringFactory { get; }

        public DatabaseInitializeModel(IConnectionStringFactory connectionStringFactory) 
        {
            ConnectionStringFactory = connectionStringFactory;
        }

        public bool CheckInitializeStatus() 
        {
            string connectionString = ConnectionStringFactory.GetConnectionString(ConnectionStringType.AsOwner);
            using (var lazyConnection = new LazyConnection(connectionString))
            {
                // The using block disposes of the connection before either return.
                if (InitializationFacade.IsDictionariesInitialized(lazyConnection))
                    return true;
            }

            return false;
        }

        public void InitializeDictionaries(InitialPackageKind packageKind) 
        {
            var connectionString = ConnectionStringFactory.GetConnectionString(ConnectionStringType.AsOwner);
            using (var lazyConnection = new LazyConnection(connectionString))
            {
                InitializationFacade.InitializeDictionaries(lazyConnection, packageKind);
            }
        }

        public bool ShowWizardWindow(Window owner) 
        {
            return DatabaseInitializeWindow.ShowModal(owner, this);
        }
    }
}
