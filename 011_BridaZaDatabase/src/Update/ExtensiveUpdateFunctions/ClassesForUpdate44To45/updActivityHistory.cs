using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45
{
    /// <summary>
    /// History entry of one activity as the update to version 45 stores it: the values of a
    /// changed row, column by column, or a snapshot of a whole data set.
    /// </summary>
    [DataContract(Name = nameof(updActivityHistory), Namespace = "")]
    [KnownType(typeof(ActivityFieldRegisterValue))]
    [KnownType(typeof(ActivityFieldRegisterBeforeAndAfter))]
    [KnownType(typeof(ActivityDataRegisterFieldSnapshot))]
    internal class updActivityHistory
    {
        [DataMember]
        public List<IActivityFieldRegister> Fields { get; private set; } = new List<IActivityFieldRegister>();
        [DataMember]
        public ActivityDataRegisterFieldSnapshot Snapshot { get; private set; }

        public updActivityHistory(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                object value = row[column];
                Fields.Add(new ActivityFieldRegisterValue(column.ColumnName, value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture)));
            }
        }

        public updActivityHistory(DataSet dataSet)
        {
            Snapshot = new ActivityDataRegisterFieldSnapshot(dataSet);
        }
    }
}
