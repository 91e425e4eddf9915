/*
 * Asynchronous operations that each link two records by their integer ids, covering the pairs
 * among patients, employees, employee teams and patient groups. Each method returns a Task that
 * callers should await so they see any failure.
 */
using System.Threading.Tasks;

namespace BridaZa.Stuff.Database.Structure;
public interface IRelationsManagement
{
      Task SetPatientToEmployeeRelationAsync(int idPatient, int idEmployee);

      Task SetPatientToEmployeeTeamRelationAsync(int idPatient, int idEmployeeTeam);

      Task SetPatientToPatientGroupRelationAsync(int idPatient, int idPatientGroup);

      Task SetEmployeeToEmployeeTeamRelationAsync(int idEmployee, int idEmployeeTeam);

      Task SetEmployeeToPatientGroupRelationAsync(int idEmployee, int idPatientGroup);

      Task SetEmployeeTeamToPatientGroupRelationAsync(int idEmployeeTeam, int idPatientGroup);
  }
