/*
 * Logs an EnumActivity code, either alone or with a data row, a document id and data set, or an
 * IActivityHistory that the CreateHistory calls build from a DataSet or DataRow.
 */
using BridaZa.Stuff.Services.Activity;
using System.Data;

namespace BridaZa.Stuff.Services.Activity
{
    public interface IActivity
    {
        void LogActivity(EnumActivity activity);
        void LogActivity(EnumActivity activity, DataRow row);
        void LogActivity(EnumActivity activity, long? idDocument, DataSet dataSet);
        void LogActivity(EnumActivity akt, long? idDocument, IActivityHistory history = null);
        IActivityHistory CreateHistory(DataSet ds);
        IActivityHistory CreateHistory(DataRow row);
    }
}
