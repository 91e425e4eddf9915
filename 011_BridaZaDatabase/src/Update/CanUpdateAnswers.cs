/*
 * CanUpdateAnswers holds two YES and four NO outcomes; CanUpdateAnswersYes repeats only the two
 * YES names, at the same values.
 */
namespace BridaZa.Database.Update
{
    public enum CanUpdateAnswersYes
    {
        YES_DB_EMPTY,

        YES_DBVER_ALLOW,
    }

    public enum CanUpdateAnswers
    {

        YES_DB_EMPTY,

        YES_DBVER_ALLOW,

        NO_DB_NOT_EMPTY,

        NO_DBVER_EQUAL_APPVER,

        NO_DBVER_GREATER_APPVER,

        NO_DBVER_NOT_ALLOW,
    }
}
