namespace DalbeBex.Language
{
    /// <summary>
    /// A text that is resolved when it is shown.
    /// </summary>
    public interface ILanguageText
    {
        string GetText();
    }
}
