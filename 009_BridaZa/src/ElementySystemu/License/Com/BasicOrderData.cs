namespace BridaZa.ElementySystemu.License.Com
{
    /// <summary>
    /// The order a licence from the server was granted for.
    /// </summary>
    public class BasicOrderData
    {
        public string? orderGUID;
        public string? dbIdentifier;
        public string? institutionName;
    }
}
