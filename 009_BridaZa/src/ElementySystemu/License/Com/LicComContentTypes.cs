/*
 * Lists license content kinds; Invalid is 0, so a default value counts as Invalid.
 */
namespace BridaZa.ElementySystemu.License.Com
{
    public enum LicComContentTypes
    {
        Invalid = 0,
        PriceList,
        Order,
        License
    }
}
