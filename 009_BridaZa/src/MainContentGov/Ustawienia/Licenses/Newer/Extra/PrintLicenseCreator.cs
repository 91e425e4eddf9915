/*
 * Shows a print preview of the current license status inside an existing dock window, then puts
 * the window's earlier content back when the preview ends. The license document is built from
 * LicenseStatusVM and wrapped in a PrintPreviewDockWindow whose preview settings are loaded and
 * saved through the user settings. It is then swapped in as the dock window's content.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.Printer;
using DalbeBex.Controls.Visual.License.Helpers;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Extra
{
    public class PrintLicenseCreator
    {
        public IUserSetting UserSetting { get; }
        public LicenseStatusVM LicenseStatusVM { get; }

        public PrintLicenseCreator(LicenseStatusVM licenseStatusVM, IUserSetting userSetting)
        {
            LicenseStatusVM = licenseStatusVM;
            UserSetting = userSetting;
        }

        public void ShowPrintPreviewForPrintLicense(DockWindow dockWindow)
        {
            var licenseDoc = new KLicencjaHelper().CreateDocument(LicenseStatusVM);

            // When CreateDocument returns null, the dock window is left unchanged and no wait
            // cursor is shown.
            if (licenseDoc != null)
            {
                using (var wc = new WaitCursor())
                {
                    PrintPreviewDockWindow licensePreview = new PrintPreviewDockWindow(licenseDoc.GetMulti_tmp(),
                        null, new PrintPreviewConfigLoadSave(UserSetting), null);

                    // This is captured before the swap; reading it afterwards would return the
                    // preview itself, and the end handler would then restore nothing.
                    var prevContent = dockWindow.Content;
                    licensePreview.PrintViewModel.EndPrintViewDialogEvent += (_, _) =>
                            PrintViewModel_EndPrintPreviewDialogEvent(dockWindow, prevContent);
                    dockWindow.Content = licensePreview;
                }
            }
        }

        private void PrintViewModel_EndPrintPreviewDialogEvent(DockWindow dockWindow, IDockWindowContent previewContent)
        {
            dockWindow.Content = previewContent;
        }
    }
}
