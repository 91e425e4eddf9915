/*
 * Serializable class that holds a single column name and its value as strings, under the same
 * IActivityFieldRegister interface as the before-and-after variant.
 */
using System.Runtime.Serialization;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45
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
