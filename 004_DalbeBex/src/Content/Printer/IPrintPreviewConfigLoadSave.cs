namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// Reads and stores the print-preview settings (as one text) for the printer module.
    /// </summary>
    public interface IPrintPreviewConfigLoadSave
    {
        string Load();
        void Save(string v);
    }
}
