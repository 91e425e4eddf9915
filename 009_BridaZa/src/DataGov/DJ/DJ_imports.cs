/*
 * Two plain value structs: an integer paired with a percentage, and a low and hight double pair.
 */
namespace BridaZa.DataGov.DJ
{
    public struct DJ_import_data
    {
        public int Value;
        public double Percent;
    }
    public struct DJ_import_time
    {
        public double low;
        public double hight;

    }
}
