/*
 * Nine WPF user-control views share the same code-behind: a constructor that loads the view's
 * markup and an OOHints property that supplies an OrzeczeniaOpinieHints object. Each view creates
 * its hints object lazily on first read and keeps it in a private field. As a result, each view
 * instance owns one object, and different views or instances never share it. OOHints is a
 * read-only CLR property rather than a dependency property and raises no change notification. That
 * is enough, because once created the value is never replaced.
 */
using BridaZa.DataGov;
using BridaZa.DataGov.OrzeczeniaOpinie;
using BridaZa.DataGov.OrzeczeniaOpinie.Views.Items;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views
{
    public partial class OrzeczenieBPZRWView : UserControl
    {
        /// <summary>
        /// Stays null until OOHints is first read.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                // The null check runs on every read, so the object is built on the first read only
                // and the same instance is returned afterwards.
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        /// <summary>
        /// InitializeComponent loads this view's markup, whose bindings may read OOHints and so
        /// trigger its creation.
        /// </summary>
        public OrzeczenieBPZRWView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczenieOUINView : UserControl
    {
        /// <summary>
        /// This view has its own lazily created hints object, built the same way as in
        /// OrzeczenieBPZRWView.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczenieOUINView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczenieOUIORPPView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczenieOUIORPPView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczenieOUKSView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczenieOUKSView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczenieOUZRWView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczenieOUZRWView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczeniePOINView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczeniePOINView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczeniePOIORPPView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczeniePOIORPPView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczeniePOKSView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczeniePOKSView()
        {
            InitializeComponent();
        }
    }

    public partial class OrzeczeniePOZRWView : UserControl
    {
        /// <summary>
        /// This view has its own lazy hints object, created on first read of OOHints.
        /// </summary>
        private OrzeczeniaOpinieHints _oohints;
        public OrzeczeniaOpinieHints OOHints
        {
            get
            {
                if (_oohints == null)
                {
                    _oohints = new OrzeczeniaOpinieHints();
                }
                return _oohints;
            }
        }
        public OrzeczeniePOZRWView()
        {
            InitializeComponent();
        }
    }
}
