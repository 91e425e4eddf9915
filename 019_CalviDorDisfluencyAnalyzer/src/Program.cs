/*
 * Starts the Windows Forms app with DisfluencyAnalyzerForm; under Mono it first registers
 * MonoBindingProvider as Analyzer's type-description provider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalviDor.DisfluencyAnalyzer {
    internal static class Program {
        [STAThread]
        private static void Main() {
            if (Type.GetType("Mono.Runtime") != null)
                TypeDescriptor.AddProvider(new MonoBindingProvider(typeof(Analyzer)), typeof(Analyzer));
            Application.Run(new DisfluencyAnalyzerForm());
        }
    }
}
