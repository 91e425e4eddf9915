namespace BridaZa.ElementySystemu.License.Com
{
    /// <summary>
    /// The order a licence from the server was granted for.
    /// </summary>
    internal class BasicOrderData
    {
        public string? orderGUID;
        public string? dbIdentifier;
        public string? institutionName;
    }
}
