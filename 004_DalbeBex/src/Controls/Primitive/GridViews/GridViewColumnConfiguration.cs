/*
 * Column name and width pair, marked for DataContract serialization.
 */
using System.Runtime.Serialization;

namespace DalbeBex.Controls.Primitive.GridViews
{
    [DataContract]
    public class GridViewColumnConfiguration
    {
        [DataMember]
        public string ColumnName { get; set; }
        [DataMember]
        public double ColumnSize { get; set; }
    }
}
