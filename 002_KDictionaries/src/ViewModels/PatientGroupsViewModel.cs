/*
 * Edit-screen logic for patient groups, supplying the base editor with PatientGroupEditableVM
 * wrappers over the model's rows.
 */
using KDictionaries.Database;
using KDictionaries.Models;
using Prism.Events;

namespace KDictionaries.ViewModels
{
    public class PatientGroupsViewModel : KDictionaryEditViewModel<KDictionariesDataSet.DictPatientGroupRow>
    {
        public PatientGroupsViewModel(IEventAggregator eventAggregator, PatientGroupsModel model) : base(eventAggregator, model)
        {
        }
        protected override EntityVM.EditableEntityVM<KDictionariesDataSet.DictPatientGroupRow> CreateEditableEntityVM(KDictionariesDataSet.DictPatientGroupRow row = null)
        {
            if (row == null)
            {
                // Without a row, a new placeholder row is first added to the model's table, so it
                // is later saved as an insert.
                row = Model.AddNewDirtyRow();
            }
            return new EntityVM.PatientGroupEditableVM(row, this);
        }
    }
}
