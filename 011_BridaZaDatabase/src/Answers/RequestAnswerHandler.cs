using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Answers
{
    /// <summary>
    /// Called with the answer to a request query.
    /// </summary>
    public delegate void RequestAnswerHandler(IRequestAnswer answer);
}
