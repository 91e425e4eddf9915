/*
 * Profile view model for a patient group that loads, validates and saves PatientGroupData through
 * the controller's request service and PatientRepository. LoadOrCreateDataFromDb builds a new
 * group with defaults when the controller's id is negative, and otherwise fetches the stored
 * group. SaveDataToBase writes the group back and copies the returned id into the controller, so
 * later loads read the saved record. LoadUsedRangeDates gathers the date ranges already used for
 * the selected branch and re-runs date validation. Edit and delete rights both come from the
 * current thread principal's Groups_And_Teams_Profile_Add_Edit functionality.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Authentication.Features.Teams.Proxy;
using BridaZa.Authentication.Principal;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Documents.Enums;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Patients.Authentication.Groups.Teams.ViewModels;
using BridaZa.Patients.Controllers;
using BridaZa.Patients.Features.Groups.ViewModels.Enums;
using BridaZa.Patients.Features.Groups.Views;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using System.Security.Principal;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BridaZa.Patients.Features.Groups.ViewModels
{
    internal class GroupProfileVM : PrimaryProfileVM<PatientGroupData>
    {
        public override string KartaCode => "GP";

        public override string Description => LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_GROUP, "Description");

        public override string HeaderName => LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_GROUP, "Title");

        /// <summary>
        /// Editing is allowed only when the current principal has the group-profile add/edit right.
        /// </summary>
        public override bool CanEditActive
        {
            get
            {
                // The cast throws if the current principal does not implement IBridaZaPrincipal.
                IBridaZaPrincipal principal = (IBridaZaPrincipal)Thread.CurrentPrincipal;
                IUserIdentity iu = (IUserIdentity)principal.Identity;
                return principal.AllowedTo( Functionalities.Groups_And_Teams_Profile_Add_Edit);
            }
        }

        public GroupProfileVM( DWPatientGroupController controller) : base(controller)
        {
            _languagePrefix = "txt.BridaZa.Patients.Groups.Profile.";
            new ObjectFinderPatientGroup() { Id = _controller.IdData };
        }

        protected override async Task LoadOrCreateDataFromDb()
        {
            // A negative id marks an unsaved group. The object is built only while ObjectData is
            // null, so a second call with id -1 keeps the user's edits instead of resetting them.
            if (ObjectData == null && _controller.IdData < 0)
            {
                ObjectData = new PatientGroupData();
                // Defaults and the author's signing name are set only when the identity is an
                // IUserIdentity. Otherwise the group keeps its constructor defaults.
                if (Thread.CurrentPrincipal.Identity is IUserIdentity ui)
                {
                    ObjectData.Priority = 4;
                    ObjectData.Status = 1;
                    ObjectData.Wrote = ui.NameForSigningCards;
                    ObjectData.ClearAllFlag();
                }
            }
            else if (_controller.IdData >= 0)
            {
                // On failure ObjectData is left unchanged and the server's message is shown in an
                // inner message box.
                IRequestAnswer answer = await _controller.RequestServiceFactory.Prepare().GetRepository<PatientRepository>().GetGroupPatientById(_controller.IdData);
                if (answer.IsSuccessStatusCode)
                    ObjectData = answer.GetAnswerObject<PatientGroupData>();
                else
                    Controller.InnerWindow = new MessageBoxVM(answer.Message, "Wystąpił błąd");
            }
        }

        protected override async Task LoadUsedRangeDates()
        {
            // The list is cleared first so ranges from a previously selected branch do not linger.
            // With no branch selected it stays empty.
            _usedDates.Clear();
            if (ObjectData != null && ObjectData.Name != null)
            {
                // Ranges are requested by the selected branch's id together with this group's id.
                var answer = await _controller.RequestServiceFactory.Prepare().GetRepository<PatientRepository>().GetGroupPatientRangeDateByBranchId(ObjectData.Name.Id, _controller.IdData);
                _usedDates.AddRange(answer);
                // Both date fields are validated again once the ranges have been loaded.
                ObjectData.Validator.Validate("DateFrom");
                ObjectData.Validator.Validate("DateTo");
            }
        }

        protected override async Task SaveDataToBase()
        {
            IRequestService requestService = _controller.RequestServiceFactory.Prepare();
            var _ = requestService.GetRepository<DictionaryRepository>();
            var __ = ObjectData.Id;
            // The saved object returned by the repository replaces ObjectData. Storing its Id in
            // the controller means a new group with id -1 takes its saved id, and the next
            // LoadOrCreateDataFromDb follows the fetch branch.
            PatientGroupData id = await requestService.GetRepository<PatientRepository>().UpdateGroupPatientData(ObjectData);
            ObjectData = id;
            _controller.IdData = ObjectData.Id;
        }

        /// <summary>
        /// Deletion uses the same right as editing, and the element passed in is not consulted.
        /// </summary>
        protected override bool CanDeleteElementExecute(IObjectFinderElement obj)
        {
            var principal = Thread.CurrentPrincipal as UserPrincipal;
            return principal.AllowedTo(Functionalities.Groups_And_Teams_Profile_Add_Edit);
        }

        protected override DocumentHeaderViewModel GetDocumentHeaderViewModel()
        {
            // The header is given the Active status and Normal priority values together with the
            // add/edit functionality.
            return new DocumentHeaderViewModel(_controller.RequestServiceFactory, _controller.LanguageDict, PrefixResources.LANGUAGE_PREFIX_GROUP + ".Profile.Header",
                ObjectData, GroupStatus.Active, GroupPriority.Normal, Functionalities.Groups_And_Teams_Profile_Add_Edit);
        }

        protected override async Task<List<IDictionaryDefaultData>> GetNames()
        {
            // Branch dictionary entries are cast to the shared dictionary interface.
            // ConfigureAwait(false) lets the rest of the method run off the calling context.
            return (await _controller.RequestServiceFactory.Prepare().GetRepository<DictionaryRepository>().GetDictionary<DictionaryBranchData>().ConfigureAwait(false)).Cast<IDictionaryDefaultData>().ToList();
        }

        protected override IBranchAndTeamProfileView GetProfileView()
        {
            return new GroupProfileView();
        }

        protected override GlobalFinderProxy GetFinderProxyForAccess()
        {
            // The access finder is bound to the saved group's id and also accepts employees,
            // employee teams and specialists.
            var finder = new GlobalFinderProxy(Controller, new ObjectFinderPatientGroup() { Id = ObjectData.Id});
            finder.AddToSupportedType(typeof(ObjectFinderEmployee));
            finder.AddToSupportedType(typeof(ObjectFinderEmployeeTeam));
            finder.AddToSupportedType(typeof(ObjectFinderSpecialist));
            return finder;
        }


    }
}
