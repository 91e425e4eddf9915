namespace BridaZa.Properties.Config.Elements
{
    /// <summary>
    /// właściwości wykorzystywane w ustawieniach
    /// </summary>
    public interface IInstallationConfigElement
    {
        /// <summary>
        /// Whether the program runs as a local installation.
        /// </summary>
        bool LocalInstallation { get; }
        string LicznikNieplynnosciUri { get; }

    }
}
