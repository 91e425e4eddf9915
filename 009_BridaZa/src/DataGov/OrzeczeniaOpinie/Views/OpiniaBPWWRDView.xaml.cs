/*
 * Code-behind for a WPF user control that loads its markup and gives each view instance one
 * OrzeczeniaOpinieHints object through OOHints.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views {
    public partial class OpiniaBPWWRDView : UserControl {

        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints {
            get {
                // The object is created on the first read of OOHints, and later reads return that
                // same instance.
                if (_oohints == null) {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }

        public OpiniaBPWWRDView() {
            InitializeComponent();
        }
    }
}
