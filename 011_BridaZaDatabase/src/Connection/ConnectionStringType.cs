namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Kinds of connection string the factory can build.
    /// </summary>
    public enum ConnectionStringType
    {
        Normal,
        /// <summary>
        /// The connection string of the program's database, as Normal.
        /// </summary>
        Default = Normal,
        Session,
        WithoutDB
    }
}
