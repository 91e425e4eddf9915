using DalbeBex.Common;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice;
using BridaZa.Properties.Config;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BridaZa.Launcher.Crash;

public static class AppCrashHandler
{
    /// <summary>
    /// Reads Application.Current, so it needs a WPF Application to exist already; the three
    /// handlers are attached once per call.
    /// </summary>
    public static void Init()
    {
        Application.Current.DispatcherUnhandledException += AppCurrent_DispatcherUnhandledException;
        AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
    }

    /// <summary>
    /// Sprawdza czy argumenty zawieraja informacje o błedzie. Jak zawieraja to pokazuje okienko i wychodzi.
    /// </summary>
    /// <param name="args">Argumenty wywołania programu</param>
    /// <returns>True - są </returns>
    public static bool HasArgsErrorReport(string[] args)
    {
        // The report path is read from args[1], matching the order ShowCrashInformation builds:
        // {"/crashreport", "C:\\...\\tmpAB12.tmp"}. Length > 1 guarantees that index exists.
        if (args.Length > 1 && args.Contains("/crashreport"))
        {
            try
            {
                // A missing file or invalid JSON throws here and lands in the catch below, which
                // ends the process with code -2 instead of returning.
                CrashSendingData csd = JsonConvert.DeserializeObject<CrashSendingData>(File.ReadAllText(args[1]))!;
                CrashViewModel crashViewModel = new()
                {
                    Data = csd
                };
                // Show is non-modal, so the method returns immediately; true tells the caller the
                // crash window was opened from a report file.
                new CrashWindow() { DataContext = crashViewModel }.Show();
            }
            catch (Exception e)
            {
                MessageBox.Show("Wystąpił błąd w programie BridaZa. Niestety przygotowanie raportu było niemożliwe.\n\n" + e.Message, "BridaZa - błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-2);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Handler zdarzenia Application.Current.DispatcherUnhandledException.
    /// </summary>
    /// <param name="sender">Obiekt wysyłający.</param>
    /// <param name="e">Parametry zdarzenia.</param>
    private static void AppCurrent_DispatcherUnhandledException(object? sender, DispatcherUnhandledExceptionEventArgs e)
    {
        // Event ids 901 to 904 tell apart which entry point caught the exception in the log.
        LogFile.Report(TraceEventType.Critical, 901, "AppCurrent_DispatcherUnhandledException");
        LogFile.Report(TraceEventType.Critical, e.Exception);
        ShowCrashInformation(e);
    }

    /// <summary>
    /// Tworzenie zrzutu informacji o błedzie i pokazanie go użytkownikowi.
    /// </summary>
    /// <param name="e">Informacje o błedzie.</param>
    private static void ShowCrashInformation(DispatcherUnhandledExceptionEventArgs e)
    {
        ShowCrashInformation(e.Exception);
        // Exit code -1 marks a dispatcher crash; it runs after the reporting process was started
        // or the fallback dialogs were closed.
        Environment.Exit(-1);
        e.Handled = true;

    }

    /// <summary>
    /// Pokzuje okienko właściwe z informacja o błedzie.
    /// </summary>
    /// <param name="exception"></param>
    private static void ShowCrashInformation(Exception exception)
    {
        //pobieramy informacje o wersji programu
        string version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly()!.Location).FileVersion!;
        // The header carries the file version of the entry assembly and the local creation time;
        // DateUTC below records the same moment in UTC.
        StringBuilder fullInformation = new($"Raport z programu BridaZa {version} utworzony: {DateTime.Now:yyyy-MM-dd HH:mm:ss}\n");
        StringBuilder summary = new();

        var e = exception;
        // Walks the InnerException chain outward-in. For exception A wrapping B, summary becomes
        // "A | B" and fullInformation gets two framed message-and-stack-trace blocks.
        do
        {
            fullInformation.Append("\n+----------------+\n").Append(e.Message).Append("\n+----------------+\n").Append(e.StackTrace).AppendLine();
            if (summary.Length > 0)
            {
                summary.Append(" | ");
            }

            summary.Append(e.Message);
            e = e.InnerException;
        } while (e != null);


        // TestDomain is true only when the global config and its webservice config both exist and
        // WSUseTestDomain is true; otherwise false.
        CrashSendingData csd = new()
        {
            DateUTC = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
            AppName = "BridaZa",
            AppVersion = version,
            Summary = summary.ToString(),
            Report = fullInformation.ToString(),
            TestDomain = GlobalConfig.Current?.WebserviceConfig?.WSUseTestDomain == true,
        };
        string broadcastText = JsonConvert.SerializeObject(csd, Formatting.Indented);
        try
        {
            // GetTempFileName creates an empty uniquely named file in the user's temp folder,
            // which WriteAllText then fills with the indented JSON.
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, broadcastText);

            string appExe = UniversalFunctions.GetAppExe();
            // The path is quoted so a temp folder containing spaces still arrives as the single
            // argument args[1].
            string args = "/crashreport \"" + fileName + "\"";

            // The reporter runs in a separate process because this one is about to exit; its
            // window survives the call to Environment.Exit.
            Process.Start(appExe, args);
        }
        catch (Exception)
        {
            // Reached only when writing the temp file, locating the executable or starting the
            // process fails; answering No skips every fallback and the method just returns.
            if (MessageBox.Show("Przepraszamy!\n\nWystąpił błąd w aplikacji BridaZa i zostanie ona zamknięta.Niezapisane dane zostaną utracone.\nFirma Solveno dokłada wszelkich starań, aby nasze produkty były jak najlepszej jakości, dlatego prosimy Państwa o udostępnienie nam raportu z programu.\nInformujemy, że raport programu zawiera tylko dane programistyczne i nie zawiera żadnych danych osobowych, wyników badań i innych danych, które mogłyby prowadzić do jakiejkolwiek identyfikacji osób, miejsca itp.\n\nCzy chcesz wygenerować raport błędu? Przed wysłaniem raportu mają Państwo możliwość sprawdzenia jakie dane zostaną do nas przesłane.\n", "Raport", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
            {
                string wiadomosc = $"Witam\n\nProgram BridaZa napotkał następujący błąd: {exception.Message}\n\n\nRaport z aplikacji w wersji ({version}):\n\n{broadcastText}";
                try
                {
                    // The mail body is the JSON report prefixed by a greeting; only line breaks
                    // are converted, to %0D%0A, so the mail client keeps the line structure.
                    WebPage.OpenPage(string.Format("mailto:{0}?subject={1}&body={2}", "support@vendor.example", "Zgłoszenie błędu w programie BridaZa", wiadomosc.Replace("\n", "%0D%0A")));
                }
                catch (Exception ex)
                {
                    // Second fallback when opening the mailto link throws: the user may save
                    // everything to a text file.
                    if (MessageBox.Show("Wystąpił błąd przy próbie przygotowania raportu do wysłania. Czy chcesz zapisać raport do pliku?", "Raport", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The saved file holds the original report, the composed mail text, and
                        // the message and stack trace of the mailto failure.
                        fullInformation.Append(wiadomosc)
                            .Append("\n\n+----------------+\n").Append(ex.Message).Append("\n+----------------+\n").Append(ex.StackTrace);
                        SaveFileDialog saveFileDialog = new SaveFileDialog
                        {
                            DefaultExt = ".txt",
                            Filter = "Pliki tekstowe (*.txt)|*.txt"
                        };

                        if (saveFileDialog.ShowDialog() == true)
                        {
                            try
                            {
                                File.WriteAllText(saveFileDialog.FileName, fullInformation.ToString());
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Nie można zapisać raportu do pliku.", "Raport", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Obsługa zdarzenie nieobsługiwane. Na razie tylko zapisuje do logu. Tu nie można próbować pokzywać raportu z błedu GUI
    /// </summary>
    /// <param name="sender">Obiekt wysyłający.</param>
    /// <param name="e">Parametry zdarzenia.</param>
    private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // Only logs; IsTerminating shows whether the runtime will end the process after this
        // handler.
        LogFile.Report(TraceEventType.Critical, 902, $"AppDomain_UnhandledException  e.IsTerminating={e.IsTerminating}");
        LogFile.Report(TraceEventType.Critical, e.ExceptionObject as Exception);
    }

    /// <summary>
    /// Handler zdarzenia TaskScheduler.UnobservedTaskException.
    /// </summary>
    /// <param name="sender">Obiekt wysyłający.</param>
    /// <param name="e">Parametry zdarzenia.</param>
    private static void TaskScheduler_UnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        // Logs the exception of a faulted task whose error nobody observed; no dialog is shown and
        // the process continues.
        LogFile.Report(TraceEventType.Critical, 903, "TaskScheduler_UnobservedTaskException");
        LogFile.Report(TraceEventType.Critical, e.Exception);
    }

    /// <summary>
    /// Pokazuje informację o wyjątku i wychodzi z programu.
    /// Wyjątek może być wywołany niekoniecznie przez błąd programu.
    /// </summary>
    /// <param name="exception">Błąd do obsłużenia.</param>
    /// <param name="description">Opis sytuacji do logu.</param>
    /// <param name="exitCode">Kod wyjścia programu.</param>
    public static void ShowCrashInformationAndExit(Exception exception, string description, int exitCode = -1)
    {
        // Lets code that catches an exception itself reuse the crash report flow with its own log
        // description and exit code.
        LogFile.Report(TraceEventType.Critical, 904, description);
        LogFile.Report(TraceEventType.Critical, exception);
        ShowCrashInformation(exception);
        // Exits with the caller's code, default -1, after the report process was started or the
        // fallback dialogs were closed.
        Environment.Exit(exitCode);
    }
}
