/*
 * The four kinds of request query: get, put, delete and action.
 */
namespace BridaZa.Database.Requests
{
    public enum RequestQueryType
    {
        GET,
        PUT,
        DELETE,
        ACTION
    }
}
