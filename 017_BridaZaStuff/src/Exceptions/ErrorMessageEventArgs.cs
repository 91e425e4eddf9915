/*
 * Event data for an error message, with a title, an optional numeric code and a description. The
 * two-argument constructor leaves Code at 0, and the three-argument one chains to it before
 * setting Code.
 */
namespace BridaZa.Stuff.Exceptions
{
    public class ErrorMessageEventArgs : System.EventArgs
    {
        public string Title { get; private set; }
        public int Code { get; private set; }
        public string Description { get; private set; }

        public ErrorMessageEventArgs(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public ErrorMessageEventArgs(int code, string title, string description) : this(title, description)
        {
            Code = code;
        }
    }
}
