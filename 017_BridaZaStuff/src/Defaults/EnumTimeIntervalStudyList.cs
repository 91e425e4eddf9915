namespace BridaZa.Stuff.Defaults
{
    /// <summary>
    /// The time interval a list of studies is filtered by (stored as its number in the user's
    /// setting StudyListDateInterval): none, the chosen school year, the last seven days, the last
    /// day, or the range of dates the user gives.
    /// </summary>
    public enum EnumTimeIntervalStudyList
    {
        None = 0,
        CurYear = 1,
        Week = 2,
        Day = 3,
        RangeDate = 4,
    }
}
