/*
 * Branch dictionary editor: the generic edit view model does the work, and this class only
 * supplies the per-row wrapper.
 */
using KDictionaries.Database;
using KDictionaries.Models;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.ViewModels
{
    public class BranchViewModel : KDictionaryEditViewModel<KDictionariesDataSet.dict_branchRow>
    {
        public BranchViewModel(BranchModel model) : base(model)
        {
        }

        protected override EditableEntityVM<KDictionariesDataSet.dict_branchRow> CreateEditableEntityVM(
            KDictionariesDataSet.dict_branchRow? row = null)
        {
            // When no row is passed, one is taken from Model.AddNewDirtyRow and then wrapped in
            // BranchEditableVM.
            row ??= Model.AddNewDirtyRow();
            return new BranchEditableVM(row, this);
        }
    }
}
