using System.Diagnostics;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// Opens web pages and mail links in the user's default program.
    /// </summary>
    public static class WebPage
    {
        /// <summary>
        /// Set when the program runs in training mode (the /training argument).
        /// </summary>
        public static bool TrainingRunMode { get; set; }

        public static void OpenPage(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
        }
    }
}
