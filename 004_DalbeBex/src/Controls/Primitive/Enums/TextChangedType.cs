namespace DalbeBex.Controls.Primitive.Enums
{
    /// <summary>
    /// The kind of edit that produced a text change.
    /// </summary>
    public enum TextChangedType
    {
        Insert,
        Delete,
        Replace,
        Undo,
        Redo,
        Assign,
        SetData
    }
}
