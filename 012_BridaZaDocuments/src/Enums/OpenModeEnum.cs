namespace BridaZa.Documents.Enums
{
    /// <summary>
    /// How a document or profile window is opened. The names come in pairs used by different
    /// windows (Add/AddMode, Edit/EditMode, Preview/PreViewMode).
    /// </summary>
    public enum OpenModeEnum
    {
        AddMode,
        EditMode,
        PreViewMode,
        AddNewMode,
        Add,
        Edit,
        Preview,
        ReadOnly,
        JustEdit,
        EditAndParameters
    }
}
