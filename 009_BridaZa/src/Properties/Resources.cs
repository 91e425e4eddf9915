using System.IO;

namespace BridaZa.Properties
{
    /// <summary>
    /// The program's resources that its code reads by name.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The price list bundled for ordering without a connection (Resources/price_list_offline.json): the server's
        /// price list answer in the same shape. The repository holds none of the maker's prices, so it ships with no items.
        /// </summary>
        internal static string price_list_offline
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("BridaZa.Resources.price_list_offline.json"))
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
