/*
 * Holds a Year and a Month value pair, both fixed at construction through private setters.
 */
namespace DalbeBex.Common
{
    public class ShowDaneWymaganeWiek
    {
        public int Year { get; private set; }
        public int Month { get; private set; }

        public ShowDaneWymaganeWiek(int year, int month)
        {
            Year = year;
            Month = month;
        }
    }
}
