/*
 * Reads and writes the role table and the per-role functionality permission table through table
 * adapters. Each call opens its own database use from the injected provider's factory and binds
 * the adapter to that connection. Saving permission values then publishes a Prism event, if an
 * event aggregator could be resolved when the object was built. The lookup by role names tidies
 * the comma list first. If that SQL query fails on a database older than version 59 and the caller
 * is an Administrator, it returns one in-memory permission row instead of throwing.
 */
using DalbeBex.Diagnostic;
using BridaZa.Authentication.DataSetsTableAdapters;
using BridaZa.Authentication.Events;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using Prism.Events;
using System;
using System.Data;
using System.Linq;

namespace BridaZa.Authentication.Data
{
    /// <summary>
    /// Dostarczenie do Providera elementów związanych z uprawnieniami.
    /// </summary>
    public class ServiceDataSet
    {
        /// <summary>
        /// Null when no service locator provider was set at construction; the publish step uses a
        /// null-conditional call, so no event is raised then.
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Dostarczenie do klas w tym namespace providera, aby dostać się do szczegółów połączenia.
        /// </summary>
        internal IDatabaseProvider DatabaseProvider { get; }
        public ServiceDataSet(IDatabaseProvider connectionProvider)
        {
            this.DatabaseProvider = connectionProvider;
            // Resolved once here; a locator provider set later is not picked up by this instance.
            eventAggregator = CommonServiceLocator.ServiceLocator.IsLocationProviderSet
                ? CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>() : null;
        }


        public DataSets.UserPrincipalRoleDataTable GetAllRoleTable()
        {
            using IDatabaseUse d = DatabaseProvider.DatabaseUseFactory.Use();
            UserPrincipalRoleTableAdapter a = new() { Connection = d.Connection };
            // The table is filled before the using scope disposes the database use, so the
            // returned table needs no open connection.
            return a.GetData();
        }


        public DataSets.UserPrincipalValueDataTable GetAllFunctionalityValues()
        {
            using IDatabaseUse d = DatabaseProvider.DatabaseUseFactory.Use();
            UserPrincipalValueTableAdapter a = new() { Connection = d.Connection };
            return a.GetData();
        }


        public void SaveFunctionalityValues(DataSets.UserPrincipalValueDataTable dataTable)
        {
            using (IDatabaseUse d = DatabaseProvider.DatabaseUseFactory.Use())
            {
                UserPrincipalValueTableAdapter a = new() { Connection = d.Connection };
                a.Update(dataTable);
            }
            // Raised only after Update and the database use have finished; if Update throws, no
            // event is published.
            eventAggregator?.GetEvent<FunctionalitiesPermissionsChangedOutsideEvent>().Publish();
        }


        public virtual DataSets.UserPrincipalValueDataTable GetPermissionsDataByRoles(string reles)
        {
            try
            {
                // Trims each comma-separated name, e.g. "Admin , Worker" becomes "Admin,Worker"; a
                // null argument throws NullReferenceException, which is not caught below.
                var rol = string.Join(",", reles.Split(',').Select(x => x.Trim()));
                using IDatabaseUse d = DatabaseProvider.DatabaseUseFactory.Use();
                using UserPrincipalValueTableAdapter a = new() { Connection = d.Connection };
                return a.GetDataByRoles(rol);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // The fallback needs both conditions; "Administrator" is matched case-sensitively
                // anywhere in the raw string.
                if (DatabaseProvider.ComplexFunctions.GetDatabaseVersion() < 59 && reles.Contains("Administrator"))
                {
                    // BridaZa nie ma przed uruchomieniem minimum 59, więc ta operacja
                    //  w procesie tworzenia bazy nigdy się nie wykonuje.
                    // Rozwiązanie takie jest potrzebne jedynie przy aktualizacji istniejącej bazy,
                    // gdzie do momentu zrozumienia i opanowania przez kierownika nie ma uprawnień do
                    // aktualizacji.
                    LogFile.Report(System.Diagnostics.TraceEventType.Warning, 0, "Baza nie ma jeszcze tabel uprawnień.\nAdministrator dostaje chwilowo uprawnienie SystemDataBaseUpdate.");
                    // A one-row table with role 0 and functionality 410, both flags true; it is
                    // never written to the database.
                    var r = new DataSets.UserPrincipalValueDataTable();
                    var rInsert = r.NewUserPrincipalValueRow();
                    rInsert.Ref_IdRole = 0;
                    rInsert.Functionality = 410;
                    rInsert.Value = true;
                    rInsert.Default = true;
                    r.AddUserPrincipalValueRow(rInsert);
                    return r;
                }
                // Rethrows with the original stack for every other failure.
                throw;
            }
        }
    }
}
