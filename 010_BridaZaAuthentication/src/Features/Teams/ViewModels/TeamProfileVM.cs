/*
 * Profile view model for an employee team, built on the shared primary profile flow. Loading
 * either creates a fresh team with default priority, status and author, or fetches an existing one
 * by the controller's IdData through the employee repository. The base flow then calls this class
 * for team names from a dictionary, date ranges already used by the chosen name, saving, and a
 * finder proxy limited to patients and patient groups. A successful save replaces the data with
 * the server's answer and stores its id in the controller.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;

using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Authentication.Features.Teams.Proxy;
using BridaZa.Authentication.Features.Teams.ViewModels.Enums;
using BridaZa.Authentication.Features.Teams.Views;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Patients.Authentication.Groups.Teams.ViewModels;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BridaZa.Authentication.Features.Teams.ViewModels
{
    public class TeamProfileVM : PrimaryProfileVM<EmployeeTeamData>
    {
        public override string KartaCode { get => "ZP"; }

        public override string Description => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_TEAMS, "Description");

        public override string HeaderName => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_TEAMS, "Title");
        public override bool CanEditActive => ((IBridaZaPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.ManageTeamOfModuleCooperation);

        public TeamProfileVM(IDockWindowControllerTeamsAndGroup controller) : base(controller)
        {
            _languagePrefix = $"txt.BridaZa.Authentication.Teams.Profile.";
        }

        protected override DocumentHeaderViewModel GetDocumentHeaderViewModel() => new DocumentHeaderViewModel(_controller.RequestServiceFactory, _controller.LanguageDict, _languagePrefix, ObjectData, TeamStatus.Active, TeamPriority.Normal, Functionalities.ManageTeamOfModuleCooperation);

        protected override async Task LoadOrCreateDataFromDb()
        {
            // A new team is created only when nothing is loaded and IdData is negative; if data
            // already exists with a negative id, nothing changes.
            if (ObjectData == null && (_controller.IdData < 0))
            {
                ObjectData = new()
                {

                };

                // Defaults are set only when the principal's identity is an IUserIdentity.
                // ClearAllFlag runs after they are assigned, presumably so the defaults do not
                // mark the new team as changed.
                if (Thread.CurrentPrincipal.Identity is IUserIdentity userIdentity)
                {
                    ObjectData.Priority = 4;
                    ObjectData.Status = 1;
                    ObjectData.Wrote = userIdentity.NameForSigningCards;
                    ObjectData.ClearAllFlag();
                }
            }
            else if ((_controller.IdData >= 0))
            {
                var resultQuery = await _controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>().GetEmployeeTeamsById(_controller.IdData);

                if (resultQuery.IsSuccessStatusCode is true)
                {
                    ObjectData = resultQuery.GetAnswerObject<EmployeeTeamData>();
                }
                else
                {
                    Controller.ShowMessageBox("Błąd ładowania danych", $"Wystąpił błąd przy pobieraniu danych. Kod błędu {resultQuery.Code}", MessageBoxButton.OK);
                    // On failure the data is cleared, so the profile holds nothing rather than
                    // stale values.
                    ObjectData = null;
                }
            }
        }

        protected override async Task<List<IDictionaryDefaultData>> GetNames()
        {
            var result = await _controller.RequestServiceFactory.Prepare().GetRepository<DictionaryRepository>().GetDictionary<DictionaryEmployeeTeamData>().ConfigureAwait(false);

            return result.Cast<IDictionaryDefaultData>().ToList();
        }

        protected override IBranchAndTeamProfileView GetProfileView() => new EmployeeTeamProfileView();
        protected override bool CanDeleteElementExecute(IObjectFinderElement obj) => (Thread.CurrentPrincipal as UserPrincipal)
            .AllowedTo(Functionalities.ManageTeamOfModuleCooperation);

        protected override async Task LoadUsedRangeDates()
        {

            // Cleared first, so a team without a name ends up with no blocked ranges.
            _usedDates.Clear();

            if (ObjectData != null && (ObjectData.Name != null))
            {
                var resultUsedDate = await _controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>().GetEmployeeTeamsRangeDateByDictEmpoyeeTeamId(ObjectData.Name.Id, _controller.IdData);
                if (resultUsedDate.IsSuccessStatusCode is true)
                {
                    var resultUsedDateList = resultUsedDate.GetAnswerObject<List<DalbeBex.Data.DateTimeRange>>();
                    _usedDates.AddRange(resultUsedDateList);
                    // Both dates are checked again against the ranges just loaded, because those
                    // ranges can make existing dates invalid.
                    ObjectData.Validator.Validate("DateFrom");
                    ObjectData.Validator.Validate("DateTo");
                }
            }
        }

        protected override async Task SaveDataToBase()
        {

            var result = await _controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>().UpdateTeamEmployeeData(ObjectData).ConfigureAwait(true);

            if (result.IsSuccessStatusCode)
            {
                // The server's answer replaces the edited data, so values the server filled in,
                // such as a new id, take effect.
                ObjectData = result.GetAnswerObject<EmployeeTeamData>();

                // Jeśli oczywiście dane zostaly dodane
                _controller.IdData = ObjectData.Id;
            }
            else
            {
                Controller.ShowMessageBox("Błąd zapisu danych", $"Wystąpił błąd przy zapisie danych. Kod błędu {result.Code}", MessageBoxButton.OK);
            }
        }

        protected override GlobalFinderProxy GetFinderProxyForAccess()
        {
            // The proxy's parent is the current team, identified only by its id, and the finder
            // offers patients and patient groups.
            var result = new GlobalFinderProxy(Controller, new ObjectFinderEmployeeTeam()
            {
                Id = ObjectData.Id,
            });

            result.AddToSupportedType(typeof(ObjectFinderPatient));
            result.AddToSupportedType(typeof(ObjectFinderPatientGroup));
            return result;
        }
    }
}
