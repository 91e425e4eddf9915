/*
 * Serializable value type that records one column's value before and after a change, exposed
 * through IActivityFieldRegister. The setters are private, so the constructor fixes all three
 * strings. The empty namespace leaves the contract's elements unqualified.
 */
using System.Runtime.Serialization;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45
{
    [DataContract(Name = nameof(ActivityFieldRegisterBeforeAndAfter), Namespace = "")]
    internal struct ActivityFieldRegisterBeforeAndAfter : IActivityFieldRegister
    {
        [DataMember]
        public string ColumnName { get; private set; }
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
