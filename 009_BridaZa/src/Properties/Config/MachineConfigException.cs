using System;

namespace BridaZa.Properties.Config
{
    /// <summary>
    /// The machine configuration file holds a section of the wrong kind.
    /// </summary>
    public class MachineConfigException : Exception
    {
        public MachineConfigException(string message) : base(message) { }
    }
}
