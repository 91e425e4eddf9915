/*
 * Six kinds of document action button, numbered 0 to 5 in declaration order.
 */
namespace BridaZa.Stuff.Services.Documents
{
    public enum DocumentActionButtonType
    {
        Create,
        Edit,
        Preview,
        Print,
        Remove,
        Link
    }
}
