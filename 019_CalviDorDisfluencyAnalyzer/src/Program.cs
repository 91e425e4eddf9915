using System;
using System.Windows.Forms;

namespace CalviDor.DisfluencyAnalyzer {
    internal static class Program {
        [STAThread]
        private static void Main() {
            Application.Run(new DisfluencyAnalyzerForm());
        }
    }
}
