/*
 * Records one column or property value as invariant-culture text, or null for null or DBNull.
 * ActivityHistory uses it for added, deleted and unchanged rows and for data objects.
 */
using System.Runtime.Serialization;

namespace BridaZa.Stuff.Services.Activity
{
    [DataContract(Name = nameof(ActivityFieldRegisterValue), Namespace = "")]
    public class ActivityFieldRegisterValue : IActivityFieldRegister
    {
        [DataMember]
        public string ColumnName { get; private set; }
        [DataMember]
        public string Value { get; private set; }

        public ActivityFieldRegisterValue(string columnName, string value)
        {
            ColumnName = columnName;
            Value = value;
        }
    }
}
