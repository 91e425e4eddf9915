namespace BridaZa.Properties.Config
{
    /// <summary>
    /// Holds the configuration of the running program, set once the machine configuration is loaded
    /// at start-up.
    /// </summary>
    public static class GlobalConfig
    {
        public static IBridaZaConfig Current { get; private set; }

        public static void SetCurrentConfig(IBridaZaConfig config)
        {
            Current = config;
        }
    }
}
