/*
 * Age-group dictionary editor: reuses the generic dictionary edit view model and only decides how
 * each row is wrapped for editing.
 */
using KDictionaries.Database;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.Models;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.ViewModels
{
    public class AgeGroupsViewModel : KDictionaryEditViewModel<KDictionariesDataSet.dict_age_groupRow>
    {
        public AgeGroupsViewModel(AgeGroupsModel model) : base(model)
        {
        }

        protected override EditableEntityVM<KDictionariesDataSet.dict_age_groupRow> CreateEditableEntityVM(
            KDictionariesDataSet.dict_age_groupRow? row = null)
        {
            // When no row is passed, one is taken from Model.AddNewDirtyRow before it is wrapped
            // in AgeGroupEditableVM.
            row ??= Model.AddNewDirtyRow();
            return new AgeGroupEditableVM(row, this);
        }
    }
}
