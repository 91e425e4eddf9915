using System.Windows.Input;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Patients.Features.ListOfPatients.ViewModels;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Patients.Controllers.Interface
{
    /// <summary>
    /// Controller of the patient list window, as its list, edit and delete screens use it.
    /// </summary>
    public interface IDockWindowPatientController : IDockWindowController
    {
        IDatabaseProvider DatabaseProvider { get; }

        IUserSetting UserSetting { get; }

        ICommand CancelCommand { get; }

        PatientsListViewModel PatientsListViewModel { get; }
    }
}
