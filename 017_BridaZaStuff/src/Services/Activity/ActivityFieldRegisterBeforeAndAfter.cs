/*
 * Records one column of a modified row whose text changed. ActivityHistory creates one only when
 * the before and after strings differ.
 */
using System.Runtime.Serialization;

namespace BridaZa.Stuff.Services.Activity
{
    [DataContract(Name = nameof(ActivityFieldRegisterBeforeAndAfter), Namespace = "")]
    public class ActivityFieldRegisterBeforeAndAfter : IActivityFieldRegister
    {
        [DataMember]
        public string ColumnName { get; private set; }
        /// <summary>
        /// Null here means the value was null or DBNull, because ActivityHistory turns both into
        /// null.
        /// </summary>
        [DataMember]
        public string ValueBefore { get; private set; }
        [DataMember]
        public string ValueAfter { get; private set; }

        public ActivityFieldRegisterBeforeAndAfter(string columnName, string valueBefore, string valueAfter)
        {
            ColumnName = columnName;
            ValueBefore = valueBefore;
            ValueAfter = valueAfter;
        }
    }
}
