/*
 * Code-behind for a WPF user control that loads its markup and gives each view its own
 * OrzeczeniaOpinieHints object.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views {
    public partial class OpiniaPOWWRDView : UserControl {

        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints {
            get {
                // The ?? operator assigns a new instance only while the field is null, so every
                // later read returns that object.
                return _oohints ?? (_oohints = new OrzeczeniaOpinieHints());
            }
        }

        public OpiniaPOWWRDView() {
            InitializeComponent();
        }
    }
}
