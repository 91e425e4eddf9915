using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DalbeBex.Collections
{
    /// <summary>
    /// Only [DataMember] members are serialized. DataContractSerializer skips constructors and
    /// initializers when reading, so Columns comes only from the data.
    /// </summary>
    [DataContract]
    class GridViewColumnsDataCollection
    {
        [DataMember]
        public ListSortDirection ColumnSortDirection { get; set; }

        /// <summary>
        /// Przechowuje nazwę kolumny, po której odbywa się sortowanie (PropertyName z związku)
        /// </summary>
        [DataMember]
        public string ColumnSortName { get; set; }

        [DataMember]
        public List<Controls.Primitive.GridViews.GridViewColumnConfiguration> Columns { get; set; } = new List<Controls.Primitive.GridViews.GridViewColumnConfiguration>();
    }
}
