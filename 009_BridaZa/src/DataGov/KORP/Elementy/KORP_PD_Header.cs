/*
 * A KORP header control that keeps the Sfera character given at construction. The value cannot be
 * changed from outside afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy
{
    /// <summary>
    /// Interaction logic for KORP_PD_Header.xaml
    /// </summary>
    public partial class KORP_PD_Header : UserControl
    {
        public Char Sfera { get; private set; }

        public KORP_PD_Header(char sfera)
        {
            this.Sfera = sfera;
            InitializeComponent();
        }
    }
}
