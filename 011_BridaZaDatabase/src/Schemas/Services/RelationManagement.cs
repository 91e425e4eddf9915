/*
 * Links employees, employee teams, patients and patient groups through the shared web service's
 * session factory. Each method opens its own session and transaction and loads both entities by
 * id. If both are found, it adds one entity to a collection on the other and saves that owner. It
 * then flushes and commits. The owner side differs per method: a patient group owns employee
 * teams, an employee owns teams and groups, and a patient owns employees, teams and groups.
 */
using System.Linq;
using System.Threading.Tasks;
using BridaZa.Database;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Database.Structure;
using NHibernate.Linq;

namespace BridaZa.Database.Schemas.Services
{
    public class RelationManagement : IRelationsManagement
    {
        private IBridaZaWebService _bridaZaWebService;

        /// <inheritdoc />
        public async Task SetEmployeeTeamToPatientGroupRelationAsync(int idEmployeeTeam, int idPatientGroup)
        {
            // The using declarations dispose the transaction and session when the method ends, so
            // a failure before CommitAsync leaves the transaction uncommitted.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            // FirstOrDefaultAsync yields null when no row has the id, and the null check below
            // relies on that.
            var employeeTeam = await session.Query<EmployeeTeam>().
                                 Where(x => x.Id == idEmployeeTeam).FirstOrDefaultAsync();
            var patientGroup = await session.Query<PatientGroup>().
                                 Where(x => x.Id == idPatientGroup).FirstOrDefaultAsync();
            // If either id is not found, nothing is added or saved, but the flush and commit still
            // run.
            if (patientGroup != null && employeeTeam != null)
            {
                // The link is recorded only through the group's EmployeeTeams collection; the team
                // object itself is not changed.
                patientGroup.EmployeeTeams.Add(employeeTeam);
                await session.SaveOrUpdateAsync(patientGroup);
            }
            // Flush sends pending changes to the database inside the open transaction before the
            // commit.
            await session.FlushAsync();
            await trans.CommitAsync();
        }

        /// <inheritdoc />
        public async Task SetEmployeeToEmployeeTeamRelationAsync(int idEmployee, int idEmployeeTeam)
        {
            // Follows the same load, add, flush and commit steps as above, with Employee as the
            // owner side.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            var employeeTeam = await session.Query<EmployeeTeam>().
                                 Where(x => x.Id == idEmployeeTeam).FirstOrDefaultAsync();
            var employee = await session.Query<Employee>().
                                 Where(x => x.Id == idEmployee).FirstOrDefaultAsync();
            // A missing id raises no error, and the returned task completes either way, so callers
            // cannot tell whether a link was added.
            if (employee != null && employeeTeam != null)
            {
                employee.EmployeeTeams.Add(employeeTeam);
                await session.SaveOrUpdateAsync(employee);
            }
            await session.FlushAsync();
            await trans.CommitAsync();
        }

        /// <inheritdoc />
        public async Task SetEmployeeToPatientGroupRelationAsync(int idEmployee, int idPatientGroup)
        {
            // Here the employee owns the link through its PatientGroups collection.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            var employee = await session.Query<Employee>().
                Where(x => x.Id == idEmployee).FirstOrDefaultAsync();
            var patientGroup = await session.Query<PatientGroup>().
                                 Where(x => x.Id == idPatientGroup).FirstOrDefaultAsync();
            if (employee != null && patientGroup != null)
            {
                employee.PatientGroups.Add(patientGroup);
                await session.SaveOrUpdateAsync(employee);
            }
            await session.FlushAsync();
            await trans.CommitAsync();
        }

        /// <inheritdoc />
        public async Task SetPatientToEmployeeRelationAsync(int idPatient, int idEmployee)
        {
            // Only this method uses ConfigureAwait(false), and only on save, flush and commit.
            // Those continuations may resume without the caller's context, while the two queries
            // still capture it.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            var employee = await session.Query<Employee>().
                Where(x => x.Id == idEmployee).FirstOrDefaultAsync();
            var patient = await session.Query<Patient>().
                                 Where(x => x.Id == idPatient).FirstOrDefaultAsync();
            if (patient != null && employee != null)
            {
                patient.Employees.Add(employee);
                await session.SaveOrUpdateAsync(patient).
                    ConfigureAwait(false);
            }
            await session.FlushAsync().
                ConfigureAwait(false);
            await trans.CommitAsync().
                ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task SetPatientToEmployeeTeamRelationAsync(int idPatient, int idEmployeeTeam)
        {
            // Here the patient owns the link through its EmployeeTeams collection.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            var employeeTeam = await session.Query<EmployeeTeam>().
                                 Where(x => x.Id == idEmployeeTeam).FirstOrDefaultAsync();
            var patient = await session.Query<Patient>().
                                 Where(x => x.Id == idPatient).FirstOrDefaultAsync();
            if (patient != null && employeeTeam != null)
            {
                patient.EmployeeTeams.Add(employeeTeam);
                await session.SaveOrUpdateAsync(patient);
            }
            await session.FlushAsync();
            await trans.CommitAsync();
        }

        /// <inheritdoc />
        public async Task SetPatientToPatientGroupRelationAsync(int idPatient, int idPatientGroup)
        {
            // Here the patient owns the link through its PatientGroups collection.
            using var session = _bridaZaWebService.SessionFactory.OpenSession();
            using var trans = session.BeginTransaction();
            var patientGroup = await session.Query<PatientGroup>().
                                 Where(x => x.Id == idPatientGroup).FirstOrDefaultAsync();
            var patient = await session.Query<Patient>().
                                 Where(x => x.Id == idPatient).FirstOrDefaultAsync();
            if (patient != null && patientGroup != null)
            {
                patient.PatientGroups.Add(patientGroup);
                await session.SaveOrUpdateAsync(patient);
            }
            await session.FlushAsync();
            await trans.CommitAsync();
        }

        /// <summary>
        /// Only the service reference is kept; SessionFactory is read fresh on each relation call.
        /// </summary>
        public RelationManagement(IBridaZaWebService bridaZaWebService)
        {
            _bridaZaWebService = bridaZaWebService;
        }
    }
}
