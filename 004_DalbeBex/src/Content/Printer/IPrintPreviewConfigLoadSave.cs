namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// Keeps the print preview's settings (the printer chosen last) between runs.
    /// </summary>
    public interface IPrintPreviewConfigLoadSave
    {
        string Load();
        void Save(string v);
    }
}
