/*
 * Implements a print-preview panel that is shown as dock window content. It wraps one KDokument in
 * a PrinterViewModel and uses it as the DataContext. Three things feed RefreshAllStyle: the bold
 * and clear toggles and the view model's output-color changes. RefreshAllStyle swaps the style
 * resources on every page. The page radio buttons and the page-range text box feed
 * RefreshPageToShow, which sets each page's ToPrint flag and raises PageCountToPrint. Text input
 * for the range and copy boxes is filtered by regex, both when typing and when pasting.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Printing;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using System.ComponentModel;
using CSharpClasses.Common;
using BridaZa.ElementySystemu.Authorization;
using System.Text.RegularExpressions;
using BridaZa.MainContentGov.Badania.KVIST;

namespace BridaZa.ElementySystemu.Drukowanie
{
	/// <summary>
	/// Interaction logic for PrintPreviewDockWindow.xaml
	/// </summary>
	public partial class PrintPreviewDockWindow : UserControl, IDockWindowContent, INotifyPropertyChanged
	{
		#region Pola i właściwości.

		private PrinterViewModel m_PrintViewModel = null;
		/// <summary>
		/// The setter also raises PageCountToPrint, because that count is read from the current
		/// view model. Assigning an equal model raises nothing.
		/// </summary>
		public PrinterViewModel PrintViewModel
		{
			get { return m_PrintViewModel; }
			private set
			{
				if (Equals(m_PrintViewModel, value))
				{
					return;
				}
				m_PrintViewModel = value;
				NotifyPropertyChanged("PageCountToPrint");
				NotifyPropertyChanged("PrintViewModel");
			}
		}
		private IDockWindowContent _parent = null;
		/// <summary>
		/// The model is created and filled, and becomes the DataContext, before
		/// InitializeComponent. This way the XAML bindings attach to a populated model.
		/// </summary>
		public PrintPreviewDockWindow(KDokument kDokument, IDockWindowContent parent = null)
		{
			_parent = parent;
			PrintViewModel = new PrinterViewModel();
			PrintViewModel.AddToPrint(kDokument);
			DataContext = PrintViewModel;
			InitializeComponent();

			//ustawienie z settings.
			KomIdentity komIdentity = (KomIdentity)Thread.CurrentPrincipal.Identity;
			if (komIdentity != null)
			{
				double valueSettings;
				// If the stored zoom text does not parse, TryParse leaves 0 and PreviewZoom is set
				// to 0.
				double.TryParse(komIdentity.Settings.GetValue("PrintPreviewZoom").ToString(), out valueSettings);
				PrintViewModel.PreviewZoom = valueSettings;
			}
			// Kiedy już zainicjowano obiekt startuj mechanizm zmiany odwzorowania kolorów:
			PrintViewModel.OutputColorChanged += PrintViewModel_OutputColorChanged;
		}

		void PrintViewModel_OutputColorChanged(System.Nullable<System.Printing.OutputColor> obj)
		{
			RefreshAllStyle();
		}

    #region Wybór stron do druku
    /// <summary>
    /// Allows only digits, commas and hyphens. An empty string passes.
    /// </summary>
    private static bool IsTextAllowedPageSelected(string text)
    {
      Regex regex = new Regex("[^0-9,-]+");
      return !regex.IsMatch(text);
		}

    /// <summary>
    /// Used for the copy-count box. It accepts digits only.
    /// </summary>
    private static bool IsTextAllowedOnCopy(string text)
    {
      Regex regex = new Regex("[^0-9]+");
      return !regex.IsMatch(text);
    }
    
    /// <summary>
    /// Liczba stron do wydrukowania
    /// </summary>
    public int PageCountToPrint
    {
      // Counts only pages marked ToPrint. Example: 4 marked pages and 3
      // copies gives 12.
      get { return PrintViewModel.DocumentPagesCollection.OfType<PrintPage>().Count(p => p.ToPrint) * PrintViewModel.CopyCount; }
    }
    #endregion Wybór stron do druku

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    public IDockWindowContent OwnerDockWindow
    {
      get { return _parent; }
    }
    #endregion INotifyPropertyChanged Members

    private void kDok_OnDocumentParamsChanged(KDokument sender, string type)
		{
			RefreshAllStyle();
		}

		private void NotifyPropertyChanged(String propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Metody IDockWindowContent

		public UIElement GetDockWindowContent(DockWindow parentOfContent)
		{
			return this;
		}

		public FrameworkElement GetDockWindowMenu()
		{
			return null;
		}

		public FrameworkElement GetDockWindowBottomMenu()
		{
			return null;
		}

		#endregion

		#region Obsługa eventów UI
		/// <summary>
		/// Metoda od obsługa MouseDown na ScrollContentPresenter -> zapobiega zmianie As i Ds na inne o ile nie zaznaczysz fragmentu drukowanego
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ScrollContentPresenter_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
      // Every left press on the content presenter is marked handled, so it never reaches the page
      // content.
      e.Handled = true;
    }

		private void CanExecutePrint(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		#region Powiększanie i zmniejszanie tekstu
		private void bdrBadanieContent_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Ctrl plus the wheel zooms by PreviewZoomDelta: wheel down zooms out and wheel up
			// zooms in. Without Ctrl, the method does nothing.
			if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
			{
				if (e.Delta < 0)
				{
					btZmniejsz_Click(null, null);
				}
				else
				{
					btPowieksz_Click(null, null);
				}
			}
		}
		private void btPowieksz_Click(object sender, RoutedEventArgs e)
		{
			PrintViewModel.PreviewZoom += PrintViewModel.PreviewZoomDelta;
		}
		private void btZmniejsz_Click(object sender, RoutedEventArgs e)
		{
			PrintViewModel.PreviewZoom -= PrintViewModel.PreviewZoomDelta;
		}
		#endregion
		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
      e.Handled = !IsTextAllowedOnCopy(e.Text);
		}

		/// <summary>
		/// A paste is cancelled when the data is not a string, or when the string contains anything
		/// but digits.
		/// </summary>
		private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
		{
      if (e.DataObject.GetDataPresent(typeof(String)))
      {
        String text = (String)e.DataObject.GetData(typeof(String));
        if (!IsTextAllowedOnCopy(text))
        {
          e.CancelCommand();
        }
      }
      else
      {
        e.CancelCommand();
      }
		}
		#endregion Obsługa eventów UI

		#region Metody do zmiany stylu wydruku

		/// <summary>
		/// Print is always set, and flags are added from the current settings. Bold comes from
		/// PrintBoldUserText, Greyscale from a grayscale or monochrome output color, and Clear from
		/// PrintClearMode. For example, bold on with monochrome output gives Print|Bold|Greyscale.
		/// Each page then gets the dictionary for that combination, assigned only when it differs,
		/// and RemoveStyleInChildren is run on its content.
		/// </summary>
		public void RefreshAllStyle()
		{
			using (new WaitCursor())
			{
				StyleResourcesType styleResourcesType = StyleResourcesType.Print; ; //Domyślna wartośc
				if (PrintBoldUserText)
				{
					styleResourcesType |= StyleResourcesType.Bold;
				}
				if (PrintViewModel.PrinterColorMode == OutputColor.Grayscale ||
						PrintViewModel.PrinterColorMode == OutputColor.Monochrome)
				{
					styleResourcesType |= StyleResourcesType.Greyscale;
				}
				if (PrintClearMode)
				{
					styleResourcesType |= StyleResourcesType.Clear;
				}

				foreach (PrintPage page in PrintViewModel.DocumentPagesCollection)
				{
					if (page != null)
					{
						ResourceDictionary rd = PrintPage.StyleDefinition.GetResource(styleResourcesType);
						if (rd != page.Content.Resources)
						{
							page.Content.Resources = rd;
						}
						WPFCommonFunctions.RemoveStyleInChildren(page.Content);
					}
				}
			}
		}
		#endregion
		#region Funkcja od pokazywania sie przycisków od wyboru stron
		/// <summary>
		/// Rebuilds every page's ToPrint flag from the checked radio button. The mouse-selection
		/// option clears all flags. The range option with empty text marks all pages. Any other
		/// name marks all pages.
		/// </summary>
		private void RefreshPageToShow()
		{
			//Czytaj liste stron:
			RadioButton rbChecked = stackPanelPrintPages.Children.OfType<RadioButton>().
				FirstOrDefault(r => r.IsChecked.Value);
			switch (rbChecked.Name)
			{
				case "rbPrintPageMouseSelected":
					foreach (PrintPage page in PrintViewModel.DocumentPagesCollection)
					{
						page.ToPrint = false;
					}
					break;
				case "rbPrintPageSelected":
					if (tbPrintPageSelected.Text.Length == 0)
					{
						foreach (PrintPage page in PrintViewModel.DocumentPagesCollection)
						{
							page.ToPrint = true;
						}

					}
					else
					{
						foreach (PrintPage page in PrintViewModel.DocumentPagesCollection)
						{
							page.ToPrint = false;
						}

						// Pieces may be separated by a comma, a period or a semicolon. Each piece
						// is either one page number or a range written "a-b".
						string[] pages = tbPrintPageSelected.Text.Trim().Split(new char[] { ',', '.', ';' });
						foreach (string range in pages)
						{
							string[] range_ = range.Split(new char[] { '-' });
							int from;
							// A piece whose start does not parse is skipped whole, so "-3" marks
							// nothing.
							if (Int32.TryParse(range_[0], out from))
							{
								// Page numbers typed by the user start at 1 and are converted to
								// indexes. "0" becomes -1, which marks no page. A start past the
								// end is clamped to the last page, so on 5 pages "9" marks index
								// 4.
								from--;
								if (from < 0) from = -1; //Tylko strony wstępne
								if (from >= PrintViewModel.DocumentPagesCollection.Count) from = PrintViewModel.DocumentPagesCollection.Count - 1;

								// A trailing hyphen counts as a single page, so "3-" marks only
								// page 3.
								if (range_.Length == 1 || range_[range_.Length - 1].Length == 0)
								{
									//Nie ma przedziału.
									if (from >= 0)
									{
										PrintViewModel.DocumentPagesCollection[from].ToPrint = true;
									}
								}
								else
								{
									int to;
									if (!Int32.TryParse(range_[range_.Length - 1], out to))
									{
										// A range end that does not parse is ignored.
										continue;
									}
									// The end is clamped to the page count before it is
									// decremented. On 5 pages, "2-99" gives from 1 and to 4.
									if (to > PrintViewModel.DocumentPagesCollection.Count) to = PrintViewModel.DocumentPagesCollection.Count;
									to--;
									if (to < 0) to = -1; //Tylko strony wstępne
									if (from <= to)
									{
										for (int i = from; i <= to; i++)
										{
											if (i >= 0)
											{
												PrintViewModel.DocumentPagesCollection[i].ToPrint = true;

											}
										}
									}
									else
									{
										// Reversed ranges are accepted: "4-2" walks down from
										// index 3 to index 1 and marks the same pages as "2-4".
										for (int i = from; i >= to; i--)
										{
											if (i >= 0)
											{
												PrintViewModel.DocumentPagesCollection[i].ToPrint = true;
											}
										}

									}
								}
							}
						}
					}
					break;
				default: //Wszystkie
					foreach (PrintPage page in PrintViewModel.DocumentPagesCollection)
					{
						page.ToPrint = true;
					}
					break;
			}
			// Raised after every rebuild, because PageCountToPrint is computed from the ToPrint
			// flags.
			NotifyPropertyChanged("PageCountToPrint");
		}
		#endregion Wybór strony do wydruku.
		#region Właściwość PrintBoldUserText
		private bool m_PrintBoldUserText = false;
		public bool PrintBoldUserText
		{
			get { return m_PrintBoldUserText; }
			set
			{
				// An unchanged value returns early, so the styles are refreshed only on a real
				// change, before the notification is raised.
				if (m_PrintBoldUserText == value)
					return;
				m_PrintBoldUserText = value;
				OnPrintBoldUserTextChanged();
				NotifyPropertyChanged("PrintBoldUserText");
			}
		}

		private void OnPrintBoldUserTextChanged()
		{
			RefreshAllStyle();
		}
		#endregion właściwość PrintBoldUserText

		#region Właściwość PrintClearMode
		private bool m_PrintClearMode = false;
		public bool PrintClearMode
		{
			get { return m_PrintClearMode; }
			set
			{
				// Same pattern as PrintBoldUserText: an unchanged value skips both the style
				// refresh and the notification.
				if (m_PrintClearMode == value)
					return;
				m_PrintClearMode = value;
				OnPrintClearModeChanged();
				NotifyPropertyChanged("PrintClearMode");
			}
		}

		private void OnPrintClearModeChanged()
		{
			RefreshAllStyle();
		}

		#endregion policzeniem stron i ilością stron do wydruku.

		/// <summary>
		/// Clicking a radio button and editing the range text both lead to the same full rebuild of
		/// the ToPrint flags.
		/// </summary>
		private void rbPrintPageChoice_Click(object sender, RoutedEventArgs e)
		{
			RefreshPageToShow();
		}

		private void tbPrintPageSelected_Pasting(object sender, DataObjectPastingEventArgs e)
		{
      if (e.DataObject.GetDataPresent(typeof(String)))
      {
        String text = (String)e.DataObject.GetData(typeof(String));
        // The range box accepts a pasted string only if it holds digits, commas and hyphens alone.
        // Periods and semicolons, though the parser accepts them as separators, are rejected here.
        if (!IsTextAllowedPageSelected(text))
        {
          e.CancelCommand();
        }
      }
      else
      {
        e.CancelCommand();
      }
		}



		private void tbPrintPageSelected_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
      e.Handled = !IsTextAllowedPageSelected(e.Text);
		}

		private void tbPrintPageSelected_TextChanged(object sender, TextChangedEventArgs e)
		{
			RefreshPageToShow();
		}

		#region IDockWindowContent
		void IDockWindowContent.CloseContent()
		{
			
		}
		#endregion
	}
}
