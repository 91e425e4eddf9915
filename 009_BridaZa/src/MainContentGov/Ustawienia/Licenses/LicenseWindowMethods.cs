/*
 * Collects the license-screen actions of a main window: opening the order and identifier-order
 * dock windows, loading a license file, saving and sending orders, refreshing license status, and
 * showing license or order details. Every method works through the window given to the constructor
 * (its dock window manager, user principal and WPF window) and through the shared LicenseStatus,
 * which does the file, database and server work. New dock windows go through one path.
 * FindAndActivateDockWindow first looks for an open window by name, and only when it reports false
 * does a controller build a window that ShowDockWindows adds and activates. Several methods write
 * to the optional notices panel with the null-forgiving operator, so they need a panel passed in.
 * The history details view is virtual so a subclass can show it differently.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Pages;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using BridaZa.Stuff.Exceptions;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.MainContentGov.Ustawienia.Licenses
{
    public class LicenseWindowMethods
    {
        public IBridaZaWindow BridaZaWindow { get; }
        /// <summary>
        /// Optional, but SaveUnsendedOrder, ConnectAndRefresh, SendUnsendedOrder and
        /// UpdateLicenseStatus (when an update is already running) dereference it with '!', so
        /// without a panel those paths throw NullReferenceException.
        /// </summary>
        public INoticesPanel? Notices { get; }
        /// <summary>
        /// Shared license state and operations; loading, saving, sending and status updates are all
        /// handed to it.
        /// </summary>
        internal LicenseStatus LicenseStatus { get; }

        internal LicenseWindowMethods(IBridaZaWindow bridaZaWindow, LicenseStatus licenseStatus, INoticesPanel? notices = null)
        {
            BridaZaWindow = bridaZaWindow;
            Notices = notices;
            LicenseStatus = licenseStatus;
        }

        /// <summary>
        /// Pokazuje okno o znanej nazwie, jeśli to możliwe.
        /// </summary>
        /// <param name="name">Nazwa okna.</param>
        /// <returns>Czy udało się pokazać?</returns>
        public bool FindAndActivateDockWindow(string name)
        {
            // Matches on the exact Name of windows already registered with the manager; if several
            // share a name, the first one wins.
            var wVM = BridaZaWindow.DockWindowManager.DockWindowList.FirstOrDefault(w => w.Name == name);

            if (wVM is not null)
            {
                BridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(wVM);
                return true;
            }

            // Reached only when no window is open. A broken database identifier shows the error
            // and still returns true, so callers treat the request as handled and do not build a
            // new window.
            if (LicenseStatus.IsDBIdentifierBroken)
            {
                KExceptionBox.Show(new KException(ErrorCodes.LicnsSystem_DBIdentyfierBroken));
                return true;
            }

            return false;
        }
        /// <summary>
        /// Pokazuje okno dockWindow utworzone przez kontroler.
        /// </summary>
        /// <param name="orderController">Kontroler tworzący okno.</param>
        /// <param name="name">Nazwa okna.</param>
        public void ShowDockWindows(DockWindowController orderController, string? name = null)
        {
            // When name is null, naming is left to CreateDockWindow; the window is registered with
            // the manager first and then shown and activated.
            var dockWindow = orderController.CreateDockWindow(name);
            BridaZaWindow.DockWindowManager.AddDockWindow(dockWindow);
            BridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
        }

        /// <summary>
        /// Tworzy i wyświetla okno nowego zamówienia licencji.
        /// </summary>
        public void ShowOrderLicenseWindow()
        {
            // Both permissions are required; missing either one returns silently, with no message
            // to the user.
            if (BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.ADD_LicensesOrder) == false)
                return;

            if (BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.rLicenses) == false)
                return;

            // The fixed name has to equal the Name the controller gives its window, otherwise
            // every call adds another window instead of activating the open one.
            if (FindAndActivateDockWindow("LicenseOrderDockWindowController") != true)
            {
                var orderController = new LicenseOrderDockWindowController(BridaZaWindow);
                ShowDockWindows(orderController);
            }
        }
        /// <summary>
        /// Tworzy i wyświetla okno nowego zamówienia identyfikatorów do licencji.
        /// </summary>
        public void ShowInputLicenseIdentifierWindows()
        {
            // Same two permission checks and single-window lookup as ShowOrderLicenseWindow, here
            // for the identifier-order controller.
            if (BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.ADD_LicensesOrder) == false)
                return;

            if (BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.rLicenses) == false)
                return;

            if (FindAndActivateDockWindow("IdentifierOrderDockWindowController") != true)
            {
                var orderController = new IdentifierOrderDockWindowController(BridaZaWindow);
                ShowDockWindows(orderController);
            }
        }
        /// <summary>
        /// Zapisuje do pliku zamówienie.
        /// Przy użyciu GUI - system plików, komunikaty.
        /// </summary>
        /// <param name="orderData">Zamówienie licencji do zapisania.</param>
        /// <returns>Czy się udało?</returns>
        public bool SaveUnsendedOrder(LicenseOrderData orderData)
        {
            // Clears earlier notices before saving; the out value from SaveOrderToFileGUI is
            // discarded and only its bool result is returned.
            Notices!.Clear();
            return LicenseStatus.SaveOrderToFileGUI(orderData, out _);
        }
        /// <summary>
        /// Otwiera okno szukania pliku, a następnie próbuje załadować plik jako zamówienie
        /// i jego odpowiedź przy użyciu tej samej metody jak wszystko: LicenseStatus.OrderGrantGUI.
        /// </summary>
        /// <returns>Status ove operacji.</returns>
        public bool LoadLicenseFromFile()
        {
            // Permission failures return false with no message, before the notices are touched.
            if(BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.ADD_LicensesOrder) == false)
                return false;

            if (BridaZaWindow.UserPrincipal.AllowedTo(Functionalities.rLicenses) == false)
                return false;

            Notices?.Clear();

            // Checked before any file GUI opens, so a broken database identifier stops the load
            // with an error box.
            if (LicenseStatus.IsDBIdentifierBroken)
            {
                KExceptionBox.Show(new KException(ErrorCodes.LicnsSystem_DBIdentyfierBroken, 3));
                return false;
            }

            try
            {
                // GetWindow() supplies the owner window for the GUI that LoadLicensesFromFileGUI
                // shows; the '!' assumes the main window exists.
                var r = LicenseStatus.LoadLicensesFromFileGUI(BridaZaWindow.GetWindow()!, out _);
                return r == true;
            }
            catch (Exception ex)
            {
                // The exception is shown with its inner exceptions and not rethrown; execution
                // then falls through to the return below.
                KExceptionBox.ShowWithInner(ex);
            }

            // Reached only after an exception; the result is then true when a notices panel exists
            // and false otherwise.
            return Notices is not null; //zwraca czy udało się wyczyścić
        }
        /// <summary>
        /// Uruchamia pobieranie licencji wielowątkowo (dostępne są dwa pobierania).
        /// </summary>
        public void UpdateLicenseStatus(bool forceCallWebservice, bool removeLicensesBefore = false)
        {
            // Only one status update runs at a time; a second request just appends the waiting
            // notice to the panel.
            if (LicenseStatus.IsUpdateStatusTaskdRunning())
            {
                Notices!.AppendLine("Aktualizacja licencji w toku. Czekaj...");
                return;
            }

            // Hands off to LicenseStatus.UpdateStatusThread, passing the force and remove flags
            // through unchanged.
            LicenseStatus.UpdateStatusThread(null, null, forceCallWebservice, removeLicensesBefore);
        }
        /// <summary>
        /// Usuwa wszystkie licencje z bazy danych i pobiera na nowo.
        /// </summary>
        public void ConnectAndRefresh()
        {
            // Keyboard.IsKeyDown reads the keys held at the moment of the call, so the modifier
            // combinations below pick the refresh mode when this runs from a button click. The
            // panel is cleared first so each mode starts with empty notices.
            Notices!.Clear();

            //usuń i pobierz ponownie wszystkie licencje
            if (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                // Right Ctrl + Left Shift. After a Yes, CLEAR_LicensesData wipes licenses and
                // order history; a failure there is shown but does not stop the notices and forced
                // update that follow. Either answer ends the method at the return below.
                var r = MessageBox.Show("!UWAGA! - Zmiana identyfikatora bazy danych!\n\nWszystkie licencje oraz zamówienia zostaną usunięte.\n\nKontynuować?", "Resetowanie licencji", MessageBoxButton.YesNo, MessageBoxImage.Error);
                if (r == MessageBoxResult.Yes)
                {
                    try
                    {
                        LicenseStatus.CLEAR_LicensesData(LicenseStatus.KKConfig);
                    }
                    catch (Exception ex)
                    {
                        KExceptionBox.ShowWithInner(ex);
                    }

                    Notices!.AppendLine("! Usunięto licencje i historię zamówień !");
                    Notices!.AppendLine("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");

                    // Forced status update right after clearing; the user is then asked to press
                    // refresh again.
                    UpdateLicenseStatus(true);

                    MessageBox.Show("Przyciśnij jeszcze raz ODŚWIEŻ.", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                }

                return;
            }

            // Left Ctrl + Left Shift + Left Alt opens a small modal with two actions. Each button
            // stores its option in LicenseStatus._clearLicOpt (1 or 2) before calling
            // UpdateLicenseStatus(true, true), then closes the dialog.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                var w = new Window()
                {
                    Width = 318,
                    Height = 111,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = BridaZaWindow.GetWindow()
                };
                var sp = new StackPanel();

                var btn = new Button() { Content = "Usuń licencje (bez zmiany ID Bazy, bez pobierania)" };
                btn.Click += (s, q) =>
                {
                    LicenseStatus._clearLicOpt = 1;
                    UpdateLicenseStatus(true, true);
                    w.Close();
                };
                sp.Children.Add(btn);

                btn = new Button() { Content = "Obetnij czas licencji (aby stały się przedawnione)" };
                btn.Click += (s, q) =>
                {
                    LicenseStatus._clearLicOpt = 2;
                    UpdateLicenseStatus(true, true);
                    w.Close();
                };
                sp.Children.Add(btn);

                w.Content = sp;
                w.ShowDialog();
            }

            // No return ends the Ctrl+Shift+Alt block, so after that dialog closes the method
            // continues here. Without Right Shift held, it reaches the plain
            // UpdateLicenseStatus(true) at the end, which only appends the in-progress notice
            // while an update started by a button is still running.
            if (Keyboard.IsKeyDown(Key.RightShift))
            {
                var r = MessageBox.Show("Wszystkie licencje zostaną usunięte i pobrane na nowo\n\nKontynuować?", "Resetowanie licencji", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (r == MessageBoxResult.Yes)
                {
                    // Right Shift alone: after a Yes, option 0 with removeLicensesBefore set to
                    // true.
                    LicenseStatus._clearLicOpt = 0;
                    UpdateLicenseStatus(true, true);
                }
                return;
            }

            // No combination matched: a plain forced refresh with removeLicensesBefore left false.
            UpdateLicenseStatus(true);
        }
        /// <summary>
        /// Wyświetla okno ze szczegółami licencji.
        /// </summary>
        /// <param name="item">Licencja do wyświetlenia.</param>
        public void ShowLicenseDetails(LicenseVMItem item)
        {
            // A null item does nothing.
            if (item is null)
                return;

            // Without the manage permission the method returns silently; the check uses the thread
            // principal.
            if (DoesUserHasPermisionForManage())
            {
                ShowLicenseDetailsWindow.ShowDialog(BridaZaWindow.GetWindow()!, item);
                // Checked after the modal closes, so Right Ctrl must be held while the details
                // window is dismissed to get the raw JSON view.
                if (Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Serializes the stored license found by the item's Identifier and rewrites
                    // every occurrence of ID": in the text only, for example "LicenseID": becomes
                    // "LicenseCRC":; the license object itself is untouched.
                    ShowWindowWithText(BridaZaWindow.GetWindow()!, "License data", 600, 700, JsonConvert.SerializeObject(LicenseStatus.FindLicense(item.Identifier), Formatting.Indented).Replace("ID\":", "CRC\":"));
                }
            }
        }
        /// <summary>
        /// Sprawdza, czy bieżący użytkownik może zarządzać licencjami.
        /// </summary>
        public bool DoesUserHasPermisionForManage()
        {
            // Reads the thread principal, not BridaZaWindow.UserPrincipal; it must be a
            // KomPrincipal.
            return (Thread.CurrentPrincipal as KomPrincipal)!.AllowedTo(Functionalities.ADD_LicensesOrder);
        }
        /// <summary>
        /// Wyświetla okno z licencją, z daną nazwą i zawartością (wyjątki, wyniki).
        /// </summary>
        /// <param name="parentWindow">Okno nadrzędne.</param>
        /// <param name="title">Tytuł okna.</param>
        /// <param name="width">Szerokość okna.</param>
        /// <param name="height">Wysokość okna.</param>
        /// <param name="text">Zawartość okna.</param>
        public static void ShowWindowWithText(Window parentWindow, string title, int width, int height, string text)
        {
            // A TextBox rather than a TextBlock keeps the text selectable and copyable, and both
            // scroll bars stay visible for long JSON.
            var tb = new TextBox() { Text = text };
            tb.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            tb.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            var w = new Window()
            {
                Title = title,
                Width = width,
                Height = height,
                MinWidth = 200,
                MinHeight = 100,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = parentWindow,
                ShowInTaskbar = false,
                Content = tb
            };

            // Modal: this method returns only after the window is closed.
            w.ShowDialog();
        }

        /// <summary>
        /// Wysyła zamówienie.
        /// Przy użyciu GUI - system plików, komunikaty.
        /// </summary>
        /// <param name="orderData">Zamówienie do wysłania.</param>
        /// <returns>Czy udało się dodać do wysyłania?</returns>
        public bool SendUnsendedOrder(LicenseOrderData orderData)
        {
            // The permission check runs only when the thread principal is a KomPrincipal; with any
            // other principal it is skipped and the send goes ahead.
            var iPrinc = Thread.CurrentPrincipal as KomPrincipal;
            if (iPrinc is not null)
            {
                if (iPrinc.AllowedTo(Functionalities.ADD_LicensesOrder) == false)
                {
                    // The warning names the missing permission through the localized resource
                    // text.
                    MessageBox.Show($"Aktualnie nie posiadasz uprawnienia \"{BridaZa.Authentication.Resources.Language.ResourcesText.GetPermisionName(Functionalities.ADD_LicensesOrder)}\". " +
                        "Skontaktuj się z administratorem.", "Brak uprawnień", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            Notices!.Clear();
            // A new callback for each send ties this job's notifications to
            // SendUnsendedOrder_OnJobNotify.
            var jobCallback = new LicenseJobCallback();
            jobCallback.OnJobNotify += SendUnsendedOrder_OnJobNotify;
            // A false result means the order was not queued; the user is told the server is busy,
            // asked to retry in a minute, and false is returned.
            if (!LicenseStatus.AddOrderAndSendThread(orderData, false, jobCallback))
            {
                MessageBox.Show($"Trwa komunikacja z serwerem.\n" +
                    $"Odczekaj minutę i spróbuj jeszcze raz.", "Prośba", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }
        /// <summary>
        /// On TaskEnd, a forced status refresh runs through UpdateLicenseStatus; on
        /// ImportantMessage, the message appears as a warning box; any other notification is
        /// ignored.
        /// </summary>
        void SendUnsendedOrder_OnJobNotify(object? sender, LicenseJobCallback.JobEventArg e)
        {
            switch (e.JobNotified)
            {
                case LicenseStatusJobNotify.TaskEnd:
                    UpdateLicenseStatus(true);
                    break;
                case LicenseStatusJobNotify.ImportantMessage:
                    MessageBox.Show(e.Message, "Uwaga", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
        }

        /// <summary>
        /// Tworzy i wyświetla okno zamówienia do podglądu informacji o zamówieniu.
        /// </summary>
        /// <param name="orderData">Zamówienie do wyświetlenia.</param>
        public virtual void ShowHistoryDetailsWindow(LicenseOrderData orderData)
        {
            // One window per order: with the GUID in the name, a second request activates the open
            // window. A WPF element name takes no '-', so the GUID's dashes become '_'.
            var windowName = $"LicenseOrder_{orderData.orderGUID}".Replace('-', '_');

            if (FindAndActivateDockWindow(windowName) != true)
            {
                // Checked only when no window for this order is open; orders with a version below
                // 1 get a message with the order date instead of a preview.
                if (orderData.version < 1)
                {
                    MessageBox.Show(
                        $"Zamówienie zostało utworzone w starszej wersji programu i nie można wyświetlić podglądu." +
                        $"\n\nJeśli zamówienie zostało zrealizowane to informacje na jego temat będą dostępne w firmie Solveno." +
                        $"\n\nData zamówienia: {orderData.dateLocal}", "Podgląd zamówienia niemożliwy", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // isIdentifiersOrder picks the controller, and the 'as' cast gives both branches
                // of the conditional the common type DockWindowController.
                var orderController =
                orderData.isIdentifiersOrder ? new IdentifierOrderDockWindowController(BridaZaWindow, orderData) :
                new LicenseOrderDockWindowController(BridaZaWindow, orderData) as DockWindowController;
                // windowName goes to CreateDockWindow; it is the same name the lookup above
                // searches for.
                ShowDockWindows(orderController, windowName);
            }
        }
    }
}
