/*
 * Base view model for the profile bookmark of a patient group or employee team, generic over the
 * record type. LoadData runs the subclass steps in order: load or create ObjectData, fetch the
 * names, load the ranges already taken, then build the header and, for a stored record, the access
 * finder. Assigning ObjectData moves the change subscription to the new record and adds two date
 * rules against _usedDates. SaveData stops and lists the errors when there is no valid record;
 * otherwise it saves through the subclass, reloads and raises DataChangesChanged, which member and
 * property changes raise too.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Data;
using DalbeBex.MVVM.Validator;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Authentication.Features.Teams.Proxy;
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.ViewModels.Components;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Patients.Authentication.Groups.Teams.ViewModels
{
    /// <summary>
    /// Profile bookmark shared by patient groups and employee teams: the record, its header, the
    /// names to choose from (branches or teams), the date ranges already taken by the chosen name
    /// and the members that have access. Subclasses load and save the record.
    /// </summary>
    public abstract class PrimaryProfileVM<T> : BindableBase, IControlContent, IBookmark, IControlDataLoadSave
        where T : class, IEntityTeamAndGroupData
    {
        protected readonly IDockWindowControllerTeamsAndGroup _controller;
        protected string _languagePrefix;
        /// <summary>
        /// Readonly because the date rules hold this list instance; subclasses refill its contents,
        /// and the rules see the new ranges on the next validation.
        /// </summary>
        protected readonly List<DateTimeRange> _usedDates = new();

        private T objectData;
        private bool isActive = true;
        private List<IDictionaryDefaultData> names;
        private DocumentHeaderViewModel header;
        private GlobalFinderProxy access;

        public event IControlDataLoadSave.DataChangesChangedHandler DataChangesChanged;

        public abstract string KartaCode { get; }
        public abstract string Description { get; }
        public abstract string HeaderName { get; }
        public abstract bool CanEditActive { get; }

        public string Title => HeaderName;
        public bool BookmarkIsActive { get => isActive; set => SetProperty(ref isActive, value); }
        public MenuBarModelView BottomMenuBar => null;
        public MenuBarModelView TopMenuBar => null;
        public IDockWindowControllerTeamsAndGroup Controller => _controller;
        IDockWindowController IControlContent.Controller => _controller;

        public T ObjectData
        {
            get => objectData;
            set
            {
                // Detaching from the old record stops it from raising DataChangesChanged after it
                // is replaced.
                if (objectData != null)
                    objectData.PropertyChanged -= ObjectData_PropertyChanged;
                SetProperty(ref objectData, value);
                if (objectData != null)
                {
                    objectData.PropertyChanged += ObjectData_PropertyChanged;
                    // Neither date may fall in a period already taken by the chosen name; the
                    // subclasses fill _usedDates and validate both dates again.
                    var data = objectData;
                    data.Validator.AddRuleRequistNotIntersectionRangeDate(() => data.DateFrom, () => data.DateFrom, () => data.DateTo, _usedDates, _languagePrefix);
                    data.Validator.AddRuleRequistNotIntersectionRangeDate(() => data.DateTo, () => data.DateFrom, () => data.DateTo, _usedDates, _languagePrefix);
                }
            }
        }

        public List<IDictionaryDefaultData> Names { get => names; private set => SetProperty(ref names, value); }
        public DocumentHeaderViewModel Header { get => header; private set => SetProperty(ref header, value); }
        public GlobalFinderProxy Access { get => access; private set => SetProperty(ref access, value); }
        public IBranchAndTeamProfileView ProfileView { get; }
        public DelegateCommand<IObjectFinderElement> DeleteElementCommand { get; }

        public bool HasDataChanges => ObjectData?.IsStatusChanged ?? false;
        /// <summary>
        /// Saving needs edit rights, a record and no validation errors.
        /// </summary>
        public bool CanDataSave => CanEditActive && ObjectData != null && !ObjectData.HasErrors;
        public bool IsReadOnly => !CanEditActive || _controller.IsReadOnly;

        protected PrimaryProfileVM(IDockWindowControllerTeamsAndGroup controller)
        {
            _controller = controller;
            // GetProfileView runs inside the base constructor, before the subclass constructor
            // body, so an override must not rely on fields that body sets.
            ProfileView = GetProfileView();
            DeleteElementCommand = new DelegateCommand<IObjectFinderElement>(DeleteElementExecute, CanDeleteElementExecute);
        }

        protected abstract Task LoadOrCreateDataFromDb();
        protected abstract Task LoadUsedRangeDates();
        protected abstract Task SaveDataToBase();
        protected abstract bool CanDeleteElementExecute(IObjectFinderElement obj);
        protected abstract DocumentHeaderViewModel GetDocumentHeaderViewModel();
        protected abstract Task<List<IDictionaryDefaultData>> GetNames();
        protected abstract IBranchAndTeamProfileView GetProfileView();
        protected abstract GlobalFinderProxy GetFinderProxyForAccess();

        /// <summary>
        /// True means the data cannot be saved: there is no record or it has validation errors.
        /// </summary>
        public bool CheckDataToSave() => ObjectData == null || ObjectData.HasErrors;

        /// <summary>
        /// Names come after the record, and the used ranges after both, so the ranges can follow
        /// the record's chosen name.
        /// </summary>
        public async Task LoadData()
        {
            await LoadOrCreateDataFromDb();
            Names = await GetNames();
            await LoadUsedRangeDates();
            if (ObjectData != null)
            {
                Header = GetDocumentHeaderViewModel();
                // Access is kept per stored record, so a new one gets its finder after the first save.
                Access = ObjectData.Id >= 0 ? GetFinderProxyForAccess() : null;
                // Every load with a stored record makes a new finder and subscribes
                // AddElementExecute to it.
                if (Access != null)
                    Access.ElementAdded += AddElementExecute;
            }
        }

        public async Task SaveData()
        {
            if (CheckDataToSave())
            {
                if (ObjectData != null)
                    _controller.ShowMessageBox(Title, ObjectData.GetAllError(), MessageBoxButton.OK);
                return;
            }
            // Reloading after the save picks up the stored record, so a new record gets its access
            // finder here once it has a non-negative Id.
            await SaveDataToBase();
            await LoadData();
            DataChangesChanged?.Invoke(this);
        }

        /// <summary>
        /// Dropping the record detaches its handler; LoadData is not awaited, so this returns
        /// before the stored state is loaded again.
        /// </summary>
        public void RejectChanges()
        {
            ObjectData = null;
            LoadData();
        }

        /// <summary>
        /// A member found by the Access finder joins the record when it is saved; the save button hears of the change.
        /// </summary>
        private void AddElementExecute(IObjectFinderElement element)
        {
            // Adds nothing when read-only or when the record has no access list.
            if (ObjectData?.Access == null || IsReadOnly)
                return;
            ObjectData.Access.Add(element);
            ObjectData.SetIsChanged();
            DataChangesChanged?.Invoke(this);
        }

        private void DeleteElementExecute(IObjectFinderElement element)
        {
            // Only a member actually removed marks the record changed.
            if (ObjectData?.Access != null && ObjectData.Access.Remove(element))
            {
                ObjectData.SetIsChanged();
                DataChangesChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Choosing another name changes the periods the record must not overlap.
        /// </summary>
        private void ObjectData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The reload is not awaited, and DataChangesChanged is raised for every property
            // change, not only Name.
            if (e.PropertyName == nameof(IEntityTeamAndGroupData.Name))
                LoadUsedRangeDates();
            DataChangesChanged?.Invoke(this);
        }
    }
}
