using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace BridaZa.Stuff.Services.Activity
{
    /// <summary>
    /// What an activity changed, kept with the activity log entry (serialized as a data contract):
    /// the fields of a row (their values, or before and after for a modified row), or a snapshot
    /// of a whole data set.
    /// </summary>
    [DataContract(Name = nameof(ActivityHistory), Namespace = "")]
    [KnownType(typeof(ActivityFieldRegisterValue))]
    [KnownType(typeof(ActivityFieldRegisterBeforeAndAfter))]
    [KnownType(typeof(ActivityDataRegisterFieldSnapshot))]
    public class ActivityHistory : IActivityHistory
    {
        [DataMember]
        public ActivityHistoryTypes Type { get; private set; }
        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public IActivityDataRegister DataRegister { get; private set; }
        [DataMember]
        public List<IActivityFieldRegister> FieldRegisters { get; private set; } = new List<IActivityFieldRegister>();

        public ActivityHistory()
        {
        }

        /// <summary>
        /// Taken before the row's changes are accepted: an added or deleted row gives all its
        /// values, a modified one the columns whose value changed, an unchanged one its values.
        /// </summary>
        public ActivityHistory(DataRow row)
        {
            var version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
            if (row.Table.Columns.Contains("id") && row["id", version] is IConvertible id)
                Id = Convert.ToInt32(id, CultureInfo.InvariantCulture);

            switch (row.RowState)
            {
                case DataRowState.Added:
                    Type = ActivityHistoryTypes.Added;
                    break;
                case DataRowState.Deleted:
                    Type = ActivityHistoryTypes.Deleted;
                    break;
                case DataRowState.Modified:
                    Type = ActivityHistoryTypes.Modified;
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        string before = Text(row[column, DataRowVersion.Original]);
                        string after = Text(row[column, DataRowVersion.Current]);
                        if (before != after)
                            FieldRegisters.Add(new ActivityFieldRegisterBeforeAndAfter(column.ColumnName, before, after));
                    }
                    return;
                default:
                    Type = ActivityHistoryTypes.Snapshot;
                    break;
            }
            foreach (DataColumn column in row.Table.Columns)
                FieldRegisters.Add(new ActivityFieldRegisterValue(column.ColumnName, Text(row[column, version])));
        }

        public ActivityHistory(DataSet dataSet)
        {
            Type = ActivityHistoryTypes.Snapshot;
            DataRegister = new ActivityDataRegisterFieldSnapshot(dataSet);
        }

        /// <summary>
        /// The public properties of a data object, such as an employee read from the server.
        /// </summary>
        public ActivityHistory(object data)
        {
            Type = ActivityHistoryTypes.JSON;
            foreach (var property in data.GetType().GetProperties().Where(x => x.GetIndexParameters().Length == 0 && x.GetGetMethod() != null))
            {
                var value = property.GetValue(data);
                if (value == null || value is string || value.GetType().IsPrimitive || value is DateTime || value is decimal || value is Enum)
                    FieldRegisters.Add(new ActivityFieldRegisterValue(property.Name, Text(value)));
            }
        }

        private static string Text(object value) =>
            value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
