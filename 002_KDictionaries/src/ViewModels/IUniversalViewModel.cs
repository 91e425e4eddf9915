namespace KDictionaries.ViewModels
{
    /// <summary>
    /// Marks the id / name / status dictionaries, which GridViewKDictsTemplateSelector shows all
    /// with the one "UniversalViewModel" template.
    /// </summary>
    public interface IUniversalViewModel : IDictionaryEditViewModel
    {
    }
}
