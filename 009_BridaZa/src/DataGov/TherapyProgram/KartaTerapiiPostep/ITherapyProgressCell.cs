/*
 * Grid placement of a therapy progress cell: Column, ColumnSpan, ColumnStar and Row, plus a
 * read-only group name.
 */
namespace BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep
{
    public interface ITherapyProgressCell
    {
        int Column { get; set; }
        int ColumnSpan { get; set; }
        int ColumnStar { get; set; }
        int Row { get; set; }
        string GroupName { get; }
    }
}
