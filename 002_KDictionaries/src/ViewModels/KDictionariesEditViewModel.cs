/*
 * Hosts the whole set of dictionary editors as one screen. The constructor builds one model per
 * dictionary, all sharing the same event aggregator, wraps each model in its editor view model and
 * keeps the editors in the ViewModels array. Read-only state, change and error checks, saving and
 * reloading all fan out over that array. Save first asks the attached view, which the view sets
 * when this object becomes its DataContext, whether it is ready, then saves each dictionary in
 * turn and reports a failure through DictionariesErrorEvent instead of throwing. ReloadAsync
 * reloads the editors one by one and yields between them.
 */
using KDictionaries.Database;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.Models;
using KDictionaries.Views;
using BridaZa.Stuff.PrismStuff.PayloadBases;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaZa.Stuff.Providers.Database;

namespace KDictionaries.ViewModels;

public class KDictionariesEditViewModel : BindableBase
{
    /// <summary>
    /// Backing field for SelectedItem; the constructor sets it to the first editor.
    /// </summary>
    private IDictionaryEditViewModel? _selectedItem;
    /// <summary>
    /// The same aggregator is also passed to every model; here it is used to publish save failures.
    /// </summary>
    protected readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Reading gives true when at least one editor is read-only. Writing copies the value to every
    /// editor. Save refuses to run while this reads true.
    /// </summary>
    public bool IsReadOnly
    {
        get => ViewModels.Any(x => x.IsReadOnly);
        set
        {
            foreach (var item in ViewModels)
                item.IsReadOnly = value;
        }
    }

    /// <summary>
    /// KDictionariesEditView sets this when this object becomes its DataContext and clears it when
    /// it stops being one, so it can hold null; Save therefore calls it with null-conditional
    /// access.
    /// </summary>
    public IKDictionariesEditView View { get; set; }

    /// <summary>
    /// Tab or editor currently shown; SetProperty raises PropertyChanged only when the value
    /// actually changes.
    /// </summary>
    public IDictionaryEditViewModel? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    #region Views

    public AgeGroupsViewModel AgeGroupsViewModel { get; }
    public JobTitlesViewModel JobTitlesViewModel { get; set; }
    public KDictionaryEditViewModel<KDictionariesDataSet.dict_branchRow> DictBranch { get; set; }
    public KDictionaryEditViewModel<KDictionariesDataSet.dict_document_statusRow> DictDocumentStatus { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_employment_kindRow> DictEmploymentKind { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_employment_timeRow> DictEmploymentTime { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_form_of_resocializationRow>
        DictFormOfResocialization { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_ipetRow> DictIpet { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_job_titleRow> DictJobTitle { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_kind_of_diagnosisRow> DictKindOfDiagnosis { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_kind_of_eventRow> DictKindOfEvent { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_kind_of_event_wwrdRow> DictKindOfEventWWRD { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_kind_of_therapyRow> DictKindOfTherapy { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_method_and_toolRow> DictMethodAndTool { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_roomRow> DictRoom { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_serviceRow> DictService { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_therapy_statusRow> DictTherapyStatus { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_type_of_disabilityRow> DictTypeOfDisability { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_type_of_disorderRow> DictTypeOfDisorder { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_type_of_establishmentsRow> DictTypeOfEstablishments
    {
        get; set;
    }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_type_of_family_supportRow> DictTypeOfSupport { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_type_of_serviceRow> DictTypeOfService { get; set; }

    public KDictionaryEditViewModel<KDictionariesDataSet.dict_employee_teamRow> DictEmployeeTeam { get; set; }

    /// <summary>
    /// Prezentowane słowniki.
    /// </summary>
    public IDictionaryEditViewModel[] ViewModels { get; private set; }

    #endregion

    /// <summary>
    /// modules goes only to TypeOfSpecialistViewModel; every other editor needs only its model.
    /// </summary>
    public KDictionariesEditViewModel(Dictionary<string, string> modules, IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
        AgeGroupsModel ageGroupModel = new(eventAggregator);
        JobTitlesModel jobTitlesModel = new(eventAggregator);
        BranchModel branchModel = new(eventAggregator);
        DocumentStatusModel documentStatusModel = new(eventAggregator);
        EmploymentKindModel employmentKindModel = new(eventAggregator);
        FormOfResocialiozationModel formOfResocialiozationModel = new(eventAggregator);
        IpetModel ipetModel = new(eventAggregator);
        KindOfDiagnosisModel kindOfDiagnosisModel = new(eventAggregator);
        KindOfEventModel kindOfEventModel = new(eventAggregator);
        KindOfEventWWRDModel kindOfEventWwrdModel = new(eventAggregator);
        KindOfTherapyModel kindOfTherapyModel = new(eventAggregator);
        MethodAndToolModel methodAndToolModel = new(eventAggregator);
        RoomModel roomModel = new(eventAggregator);
        ServiceModel serviceModel = new(eventAggregator);
        TherapyStatusModel therapyStatusModel = new(eventAggregator);
        TypeOfDisabilityModel typeOfDisabilityModel = new(eventAggregator);
        TypeOfDisorderModel typeOfDisorderModel = new(eventAggregator);
        TypeOfEstablishmentsModel typeOfEstablishmentsModel = new(eventAggregator);
        TypeOfFamilySupportModel typeOfFamilySupportModel = new(eventAggregator);
        TypeOfServiceModel typeOfServiceModel = new(eventAggregator);
        TypeOfSpecialistModel typeOfSpecialistModel = new(eventAggregator);
        EmployeeTeamModel employeeTeamModel = new(eventAggregator);
        // Array order is the order in which editors are saved and reloaded; AgeGroupsViewModel
        // comes first and so becomes the initial SelectedItem.
        ViewModels = new IDictionaryEditViewModel[]
        {
            new AgeGroupsViewModel(ageGroupModel),
            new JobTitlesViewModel(jobTitlesModel),
            new BranchViewModel(branchModel),
            new EmployeeTeamViewModel(employeeTeamModel),
            new UniversalViewModel<KDictionariesDataSet.dict_document_statusRow>(documentStatusModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_employment_kindRow>(employmentKindModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_form_of_resocializationRow>(
                    formOfResocialiozationModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_ipetRow>(ipetModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_kind_of_diagnosisRow>(kindOfDiagnosisModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_kind_of_eventRow>(kindOfEventModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_kind_of_event_wwrdRow>(kindOfEventWwrdModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_kind_of_therapyRow>(kindOfTherapyModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_method_and_toolRow>(methodAndToolModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_roomRow>(roomModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_serviceRow>(serviceModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_therapy_statusRow>(therapyStatusModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_type_of_disabilityRow>(typeOfDisabilityModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_type_of_disorderRow>(typeOfDisorderModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_type_of_establishmentsRow>(typeOfEstablishmentsModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_type_of_family_supportRow>(typeOfFamilySupportModel),
            new
                UniversalViewModel<KDictionariesDataSet.dict_type_of_serviceRow>(typeOfServiceModel),
            new TypeOfSpecialistViewModel(modules, typeOfSpecialistModel)
        };
        // First() throws on an empty array, so this array must keep at least one entry.
        SelectedItem = ViewModels.First();
    }

    /// <summary>
    /// Update current data source
    /// </summary>
    /// <returns></returns>
    public bool Save(IConnectionParameters connection)
    {
        // Refused outright while any editor is read-only; nothing is validated or written.
        if (IsReadOnly)
            return false;
        // A null View skips this check; only an explicit false from the view stops the save.
        if (View?.IsReadyToSave() == false)
            return false;
        // These are errors known to the editors themselves; the view is asked to show them before
        // false is returned.
        if (HasErrors())
        {
            View?.ExposeErrors();
            return false;
        }

        try
        {
            // Every editor writes with the same connection parameters. If one throws, the later
            // editors are skipped, and this method does nothing to undo the saves that already
            // ran.
            foreach (IDictionaryEditViewModel viewModel in ViewModels)
                viewModel.Save(connection);
        }
        catch (Exception ex)
        {
            // The exception is not rethrown: callers see only false, while DictionariesErrorEvent
            // listeners receive the message and the exception with this object as the source.
            _eventAggregator.GetEvent<DictionariesErrorEvent>().Publish(
                new ExceptionPayload(this, "Błąd zapisu do bazy danych.", ex));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Discard changes and reload from database
    /// </summary>
    /// <returns></returns>
    public async Task ReloadAsync(IConnectionParameters connection)
    {
        foreach (IDictionaryEditViewModel viewModel in ViewModels)
        {
            // Each editor reloads synchronously; Task.Delay(1) then yields so the UI can show the
            // refreshed dictionary before the next one loads.
            viewModel.Reload(connection);
            //NOTE: Partial display refresh from database display. Add item that
            //      make a first item in dict view to begin to display.
            await Task.Delay(1);
        }
    }

    /// <summary>
    /// True as soon as one editor reports changes; Any stops at the first match.
    /// </summary>
    public bool HasChanges() => ViewModels.Any(vm => vm.HasChanges());

    /// <summary>
    /// True as soon as one editor reports an error; Save uses this to decide whether to call
    /// ExposeErrors.
    /// </summary>
    public bool HasErrors() => ViewModels.Any(vm => vm.HasErrors());
}
