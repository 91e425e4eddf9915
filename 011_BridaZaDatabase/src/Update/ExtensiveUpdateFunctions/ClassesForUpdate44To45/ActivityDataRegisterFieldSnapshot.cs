/*
 * Serializable snapshot that pairs a type label with XML text. The DataSet constructor builds the
 * label as "DataSet::" followed by the set's name, and takes the XML from GetXml().
 */
using System.Data;
using System.Runtime.Serialization;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45
{
    [DataContract(Name = nameof(ActivityDataRegisterFieldSnapshot), Namespace = "")]
    internal class ActivityDataRegisterFieldSnapshot
    {
        [DataMember]
        public string Type { get; private set; }
        [DataMember]
        public string XML { get; private set; }

        /// <summary>
        /// For a DataSet named "Orders", Type becomes "DataSet::Orders".
        /// </summary>
        public ActivityDataRegisterFieldSnapshot(DataSet dataSet) : this("DataSet::" + dataSet.DataSetName, dataSet.GetXml()) { }

        public ActivityDataRegisterFieldSnapshot(string type, string xml)
        {
            Type = type;
            XML = xml;
        }
    }
}
