using System.Diagnostics;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// Opens an address in the user's default web browser.
    /// </summary>
    public static class WebPage
    {
        public static void OpenPage(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
