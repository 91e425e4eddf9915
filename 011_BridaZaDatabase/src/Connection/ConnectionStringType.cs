namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Kinds of connection string the factory can build.
    /// </summary>
    public enum ConnectionStringType
    {
        Normal,
        Session,
        WithoutDB
    }
}
