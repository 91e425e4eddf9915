/*
 * Access modes; Normal is the first member and so the zero default.
 */
namespace BridaZa.ElementySystemu.Authorization
{
    public enum SpecyficAccessMode
    {
        Normal,
        ExtendedEditor
    }
}
