/*
 * Dictionary editor for dict_specialists rows. Each row is wrapped in a TypeOfSpecialistVM that is
 * also given the module map passed to the constructor.
 */
using System.Collections.Generic;

namespace KDictionaries.ViewModels
{
    using EntityVM;
    using static KDictionaries.Database.KDictionariesDataSet;
    using KDictionaries.Models;

    public class TypeOfSpecialistViewModel : KDictionaryEditViewModel<dict_specialistsRow>
    {
        private readonly Dictionary<string, string> _modules;

        public TypeOfSpecialistViewModel(Dictionary<string, string> modules, TypeOfSpecialistModel model) : base(model)
        {
            this._modules = modules;
        }

        protected override EditableEntityVM<dict_specialistsRow> CreateEditableEntityVM(dict_specialistsRow row = null)
        {
            // A null row means the add command asked for a new item, so a fresh row is added to
            // the model's table first.
            if (row is null)
                row = Model.AddNewDirtyRow();
            return new TypeOfSpecialistVM(_modules, row, this);
        }
    }
}
