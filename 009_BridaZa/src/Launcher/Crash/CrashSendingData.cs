namespace BridaZa.Launcher.Crash;

/// <summary>
/// The crash report handed from the failing run to the report run (as a JSON file) and sent from
/// there to the report service.
/// </summary>
public class CrashSendingData
{
    public string DateUTC { get; set; }
    public string AppName { get; set; }
    public string AppVersion { get; set; }
    public string Summary { get; set; }
    public string Report { get; set; }
    public bool TestDomain { get; set; }
}
