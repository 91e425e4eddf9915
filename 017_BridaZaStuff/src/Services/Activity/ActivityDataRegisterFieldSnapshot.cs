using System.Data;
using System.Runtime.Serialization;

namespace BridaZa.Stuff.Services.Activity
{
    /// <summary>
    /// A whole data set as XML; Type names it ("DataSet::" and the data set's name).
    /// </summary>
    [DataContract(Name = nameof(ActivityDataRegisterFieldSnapshot), Namespace = "")]
    public class ActivityDataRegisterFieldSnapshot : IActivityDataRegister
    {
        [DataMember]
        public string Type { get; private set; }
        [DataMember]
        public string XML { get; private set; }

        public ActivityDataRegisterFieldSnapshot(DataSet dataSet) : this("DataSet::" + dataSet.DataSetName, dataSet.GetXml())
        {
        }

        public ActivityDataRegisterFieldSnapshot(string type, string xml)
        {
            Type = type;
            XML = xml;
        }
    }
}
