/*
 * A header block for a card or document page: it shows a study title and logo, the page title and
 * the document id, and hands its section out for page layout. PageCode picks the title and logo
 * from the first four letters of the code, overriding what the ICard constructor set. PageId and
 * the docId TextChanged handler both blank or hide ids that contain a dash.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using DalbeBex.Content.Documents;
using BridaZa.Stuff.General.Documents;
using BridaZa.Documents.General.Interface;
using BridaZa.Resources.Lang;

namespace BridaZa.Documents.Views.Cards {
	public partial class PageHeader : System.Windows.Controls.UserControl {
		/// <summary>
		/// The subtitle is hidden and reads "PRETEST" until set.
		/// </summary>
		public static readonly DependencyProperty SubTitleVisibleProperty =   DependencyProperty.Register("SubTitleVisible", typeof(Visibility), typeof(PageHeader), new PropertyMetadata(Visibility.Collapsed));
		public static readonly DependencyProperty SubTitleTextProperty =
DependencyProperty.Register("SubTitleText", typeof(string), typeof(PageHeader), new PropertyMetadata("PRETEST"));
		public PageHeader() {
			InitializeComponent();
		}
		/// <summary>
		/// A header for a card or document: its header name and logo, the page title (the card's
		/// title unless given) and the document id; setting PageCode afterwards picks the study's.
		/// </summary>
		public PageHeader(ICard card, string pageTitle = null) : this() {
			studyTitle.Text = card.HeaderName;
			if (!string.IsNullOrEmpty(card.HeaderLogoResourceName))
				studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_" + card.HeaderLogoResourceName);
			PageTitle = pageTitle ?? card.Title;
			// Falls back to an empty string because the PageId setter calls IndexOf on its value.
			PageId = card.DocumentFullId ?? "";
		}
		public Visibility SubTitleVisible {
			get { return (Visibility)GetValue(SubTitleVisibleProperty); }
			set { SetValue(SubTitleVisibleProperty, value); }
		}
		public string SubTitleText {
			get { return (string)GetValue(SubTitleTextProperty); }
			set { SetValue(SubTitleTextProperty, value); }
		}
		public string PageCode { 
			get { return _pageCode.Text;}
			set {
				_pageCode.Text = value;
				// Codes shorter than 4 characters set the text only and leave the title and logo
				// unchanged.
				if (_pageCode.Text.Length >= 4) {
					string s = _pageCode.Text.Substring(0, 4).ToUpper();
					// The full code "KARTA-W" maps to KOKW and any "DJ-" prefix maps to DJ; for
					// example, "dj-12" gives s = "DJ".
					if (value.ToUpper() == "KARTA-W")
						s = "KOKW";
					if (value.Substring(0, 3).ToUpper() == "DJ-")
						s = "DJ";
					switch (DocumentTypes.ConvertStrCodeToEnum(s).Code) {
						case "KORP":
							studyTitle.Text = "KARTY OCENY ROZWOJU PSYCHORUCHOWEGO";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KORP");
							break;
						case "KOZE":
							studyTitle.Text = "KARTY OCENY ZACHOWANIA I EMOCJI";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KOZE");
							break;
						case "KOLD":
							studyTitle.Text = "KARTY OCENY LOGOPEDYCZNEJ DZIECKA";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KOLD");
							break;
						case "KOGS":
							studyTitle.Text = "KARTY OCENY GOTOWOŚCI SZKOLNEJ";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KOGS");
							break;
						case "KOSF":
							// KOSF-PT shares the KOSF code but gets the therapy title and
							// logo_PTSF.
							if (value.ToUpper() == "KOSF-PT") {
								studyTitle.Text = "KARTY TERAPII SŁUCHU FONEMOWEGO";
								studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_PTSF");
							} else {
								studyTitle.Text = "KARTY OCENY SŁUCHU FONEMOWEGO";
								studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KOSF");
							}
							break; 
						case "DJ":
							studyTitle.Text = "DIAGNOZA JĄKANIA\nU DZIECI W WIEKU PRZEDSZKOLNYM";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_DJ");
							break;
						case "KOKW":
							studyTitle.Text = "OGÓLNA KARTA WYWIADU";
							studyLogo.SetResourceReference(Rectangle.FillProperty, "logo_KOKW");
							break;
						// Any code not listed shows "..." and removes the logo.
						default :
							studyTitle.Text = "...";
							studyLogo.Fill = null;
							break;
					}
				} 
			}
		}
		public string PageTitle {
			get { return pageTitle.Text; } 
			set { pageTitle.Text  =value; }
		}
		public string PageId { 
			get { return docId.Text; }
			set {
				// An id containing a dash is blanked; for example, "KORP-1" gives "".
				if (value.IndexOf('-')>=0) 
					docId.Text = "";
				else 
					docId.Text = value;

			}
		}

		public KSekcja GetKSekcja(){
			// Sekcja gets this header's DataContext, so its bindings use the header's data.
			KSekcja s = new KSekcja(Sekcja, true);
			s.OptionsStartNewPage = true;
			Sekcja.DataContext = this.DataContext;
			return s;
		}

		private void docId_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Hides the box rather than collapsing it when its text has a dash, so the layout
			// keeps its space.
			if (docId.Text.IndexOf('-') >= 0)
				docId.Visibility = System.Windows.Visibility.Hidden;
			else
				docId.Visibility = System.Windows.Visibility.Visible;
		}
	}

}
