/*
 * Employee-team dictionary editor: the generic edit view model does the work, and this class only
 * supplies the per-row wrapper.
 */
using KDictionaries.Database;
using KDictionaries.Models;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.ViewModels
{
    public class EmployeeTeamViewModel : KDictionaryEditViewModel<KDictionariesDataSet.dict_employee_teamRow>
    {
        public EmployeeTeamViewModel(EmployeeTeamModel model) : base(model)
        {
        }

        protected override EditableEntityVM<KDictionariesDataSet.dict_employee_teamRow> CreateEditableEntityVM(
            KDictionariesDataSet.dict_employee_teamRow? row = null)
        {
            // When no row is passed, one is taken from Model.AddNewDirtyRow and then wrapped in
            // EmployeeTeamVM.
            row ??= Model.AddNewDirtyRow();
            return new EmployeeTeamVM(row, this);
        }
    }
}
