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
        WithoutDB,
        /// <summary>
        /// The connections for the server-wide options and the dictionaries' first load: the program's
        /// configuration holds one account, so they are the Normal connection string.
        /// </summary>
        AsAdministrator = Normal,
        AsOwner = Normal
    }
}
