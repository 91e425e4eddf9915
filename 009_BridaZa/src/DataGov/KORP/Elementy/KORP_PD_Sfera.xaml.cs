/*
 * Control for one sphere, identified by a char that is fixed at construction and assigned before
 * InitializeComponent runs.
 */
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Controls;
using CSharpClasses.Common;

namespace BridaZa.DataGov.KORP.Elementy
{
    using BridaZa.DataGov.KORP.Structure;

    public partial class KORP_PD_Sfera : UserControl
    {
        public char Sfera
        {
            get;
            private set;
        }

        public KORP_PD_Sfera(char sfera)
        {
            Sfera = sfera;
            InitializeComponent();
        }
    }
}
