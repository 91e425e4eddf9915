/*
 * View model for DJ-7 cards that ties the card to an external counting program. When the program
 * file exists, a help bar offers to launch it, or to bring it forward while it runs, and to import
 * its results from a text file or the clipboard. Imported text goes through DJ_import_structure,
 * which parses it and fills this card's row. The running process is held in a static field, so the
 * bar's state follows one process shared by every DJ-7 view model. The process's exit resets the
 * bar to its launch form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

using DalbeBex.Content.Documents;

using BridaZa.DataGov.DJ.KSekcje;
using BridaZa.Documents.Helpers;
using BridaZa.Properties.Config;

namespace BridaZa.DataGov.DJ
{
	public class KartaBadaniaDJ7_ViewModel : KartaBadaniaDJ_ViewModel
	{
		public KartaBadaniaDJ7_ViewModel(BadanieKODJ badanie)
			: base(badanie, "DJ-7")
		{
		}
		public override void CreateHelp()
		{
			base.CreateHelp();
			myCreateHelp();
		}
		private void myCreateHelp()
		{
			// Without the program file, no import help is shown at all.
			if (!File.Exists(LicznikPath)) return;
			if (proces == null)
			{
				if (program == null)
				{
					program = new KartaElementPomocy(KartaElementPomocyTyp.HorizontalHelp, "txtDJImport", null,
						new string[] { "txtButRunProgram", "txtButReadFromFile", "txtButImportFromClipboard" },
						new RoutedEventHandler[] { RunProgram_Click, ImportPlik_Click, ImportSchowek_Click },
						KartaElementPomocyMode.ShortTime);
				}
				this.PomocDoKarty.Add(program);
			}
			else
			{
				if (programStart == null)
				{
					programStart = new KartaElementPomocy(KartaElementPomocyTyp.HorizontalHelp, "txtDJImport", null,
						new string[] { "txtButShowProgram", "txtButReadFromFile", "txtButImportFromClipboard" },
						new RoutedEventHandler[] { ShowProgram_Click, ImportPlik_Click, ImportSchowek_Click },
						KartaElementPomocyMode.ShortTime);
				}
				this.PomocDoKarty.Add(programStart);
			}
		}

		private void ImportSchowek_Click(object Sender, RoutedEventArgs handler)
		{
			// Clipboard text and file text both end up in WypelnijKarteDanymi.
			string text = System.Windows.Clipboard.GetText();
			WypelnijKarteDanymi(text);
		}

		private void ImportPlik_Click(object Sender, RoutedEventArgs handler)
		{
			Microsoft.Win32.OpenFileDialog lFileDialog = new()
			{
				Title = "Wybierz plik do importu danych.",
				Filter = "Plik tekstowy (*.txt)|*.txt"
			};
			var result = lFileDialog.ShowDialog();
			if (result == true)
			{
				var text = "";
				try
				{
					using var file = new StreamReader(lFileDialog.FileName);
					text = file.ReadToEnd();
				}
				catch (Exception excption)
				{
					DalbeBex.Diagnostic.LogFile.Report(System.Diagnostics.TraceEventType.Error, excption);
					MessageBox.Show("Wystąpił problem obsługą pliku " + lFileDialog.FileName + ".\nNie można zaimportować danych.", "Import", MessageBoxButton.OK, MessageBoxImage.Error);
					// A read failure is logged and reported, and the card is left unchanged.
					return;
				}
				WypelnijKarteDanymi(text);
			}
		}

		private void WypelnijKarteDanymi(string value)
		{
			// Wczytanie do SpecificDataRow
			if (value == null)
			{
				MessageBox.Show("Brak danych do analizy", "Import", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			var analiza = new DJ_import_structure();
			// Because of short-circuiting, FillStudyRow runs only after Analiza has accepted the
			// text; a failure in either step gives the same message.
			if (!(analiza.Analiza(value) && analiza.FillStudyRow(this.SpecificDataRow)))
			{
				MessageBox.Show("Podane dane nie są danymi wynikowymi z programu Licznik niepłynności.", "Import", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			MessageBox.Show("Dane zostały poprawnie wpisane.", "Import", MessageBoxButton.OK, MessageBoxImage.Information);
		}
		private void RunProgram_Click(object Sender, RoutedEventArgs handler)
		{
			// The launch element is removed, and since proces is set before myCreateHelp runs, the
			// show-program element is added in its place.
			this.PomocDoKarty.Remove(program);
			proces = Process.Start(LicznikPath);
			// Exited fires only when EnableRaisingEvents is on.
			proces.EnableRaisingEvents = true;
			proces.Exited += new EventHandler(proces_Exited);
			myCreateHelp();
		}
		private void ShowProgram_Click(object Sender, RoutedEventArgs handler)
		{
			try
			{
				if (proces != null && !proces.HasExited)
				{
					// SW_RESTORE brings back a minimised window before it is moved to the front;
					// errors, such as from a process that ended in the meantime, are ignored.
					ShowWindow(proces.MainWindowHandle, SW_RESTORE);
					SetForegroundWindow(proces.MainWindowHandle);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// The counting program (the Disfluency Analyzer) by the installation setting; a bare name, as
		/// the default LicznikNieplynnosci.exe, lies beside the program.
		/// </summary>
		private static string LicznikPath => Path.Combine(AppContext.BaseDirectory, GlobalConfig.Current.InstallationConfig.LicznikNieplynnosciUri);
		private static Process proces;
		private KartaElementPomocy program;
		private KartaElementPomocy programStart;
		[DllImport("user32.dll")]
		private static extern int SetForegroundWindow(IntPtr hWnd);
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMAXIMIZED = 3;
		private const int SW_RESTORE = 9;

		private void proces_Exited(object sender, EventArgs e)
		{
			// Exited is raised off the UI thread, so the help list is changed only on the
			// dispatcher thread.
			if (Application.Current.Dispatcher.CheckAccess())
			{
				this.PomocDoKarty.Remove(programStart);
				proces = null;
				myCreateHelp();
			}
			else
			{
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					this.PomocDoKarty.Remove(programStart);
					proces = null;
					myCreateHelp();
				}));
			}
		}
	}
}
