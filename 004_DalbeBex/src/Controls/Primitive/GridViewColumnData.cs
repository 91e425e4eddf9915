/*
 * Serializable description of a grid column: its header, a width with its unit type, and whether
 * sorting and resizing are allowed.
 */
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Primitive {
    /// <summary>
    /// The empty namespace keeps the serialized form free of the default namespace built from the
    /// CLR namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public class GridViewColumnData {
        [DataMember]
        public string HeaderText { get; set; }
        [DataMember]
        public object Header { get; set; }
        [DataMember]
        public int Width { get; set; }
        [DataMember]
        public GridUnitType GridUnitType { get; set; }
        [DataMember]
        public bool CanSort { get; set; }
        [DataMember]
        public bool CanResize { get; set; }
    }
}
