namespace DalbeBex.Language.pl_PL
{
    public class Liczebniki
    {
        public static string LiczebnikiOdmiana(int value, string one, string two, string other)
        {
            // For example, 1 gives one, 3 gives two, 12, 25, 31 and 112 give other, 122 gives two,
            // and 0 or negative values give two.
            if (value == 1)
            {
                return one;
            }
            else if (
                (value > 4 && value < 22) ||
                (value > 22 && (value % 10 > 4 || value % 10 < 2 || (value % 100 > 11 && value % 100 < 15))))
            {
                return other;
            }
            else
            {
                return two;
            }

        }


        public string SyntaxOfNumber(int value, string one, string two, string other) => LiczebnikiOdmiana(value, one, two, other);
    }
}
