/*
 * Shows a paginated document: sections collected in a KSections object are laid out into pages by
 * KPaginator inside KDocumentPages, which sits in a Viewbox inside the ScrollViewer that
 * GetViewControl returns. Zoom works by resizing the Viewbox to the page size times a scale
 * clamped to 0.2–20, and scrolling maps the middle of the viewport to a current page number.
 * Changes to page properties, footer, bottom message or document id are written into the pages'
 * wrapper creator, and the pages are rebuilt. Metadata changes are handled on the UI thread. When
 * the paginator reports new pages, the scale is reapplied, a saved scroll offset is restored and
 * listeners are notified.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents.KDocumentMan;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Printer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DalbeBex.Content.Documents;

public class KDocument : INotifyPropertyChanged, IContentView
{
	public const double VIEW_SCALE_STEP = 0.2;

	public const double VIEW_SCALE_MIN = 0.2;

	public const double VIEW_SCALE_MAX = 20.0;

	private readonly KSections _sections = new KSections();

	private readonly KPaginator _paginator;

	private readonly ScrollViewer _documentScroller;

	private readonly Viewbox _documentViewbox;

	private readonly KDocumentPages _documentPages;

	private double _viewboxScale = 1.0;

	protected int _currentPageNumber = 1;

	private bool _canPrint = true;

	protected double _viewboxStartWidth;

	public static readonly string[] DEFAULT_VIEW_SCALE_ITEMS = new string[7] { "60%", "80%", "100%", "120%", "150%", "200%", "300%" };

	private bool _cutContentByPrinterAreaMargin;

	/// <summary>
	/// NaN means nothing is saved. SaveScrollVerticalPosition fills it, and
	/// RevertScrollVerticalPosition uses it once and resets it to NaN.
	/// </summary>
	protected double VerticalScrollOffsetSave = double.NaN;

	private string _bottomMessage;

	/// <summary>
	/// The constructor reads this once into BottomMessage, so changing it later does not affect
	/// documents that already exist.
	/// </summary>
	public static string FooterText;

	private string _documentFullId;

	public StyleResources StyleDefinition
	{
		get
		{
			return _sections.StyleDefinition;
		}
		protected set
		{
			if (!object.Equals(StyleDefinition, value))
			{
				_sections.StyleDefinition = value;
				OnPropertyChanged("StyleDefinition");
			}
		}
	}

	public StyleResourcesType CurrentStyleType
	{
		get
		{
			return _sections.CurrentStyleType;
		}
		set
		{
			if (CurrentStyleType != value)
			{
				_sections.CurrentStyleType = value;
				OnPropertyChanged("CurrentStyleType");
			}
		}
	}

	public event EventHandler<DocumentParamsChangedEventArgs> OnDocumentParamsChanged;

	public event PropertyChangedEventHandler PropertyChanged;

	public bool CutContentByPrinterAreaMargin
	{
		get
		{
			return _cutContentByPrinterAreaMargin;
		}
		set
		{
			if (_cutContentByPrinterAreaMargin != value)
			{
				_cutContentByPrinterAreaMargin = value;
				OnPropertyChanged("CutContentByPrinterAreaMargin");
			}
		}
	}

	public int CurrentPageNumber => _currentPageNumber;

	public double CurrentViewBoxScale => _viewboxScale;

	public bool CanPrint
	{
		get
		{
			return _canPrint;
		}
		set
		{
			if (_canPrint != value)
			{
				_canPrint = value;
				OnPropertyChanged("CanPrint");
			}
		}
	}

	public int PagesCount => _documentPages.Children.Count;

	public string BottomMessage
	{
		get
		{
			return _bottomMessage;
		}
		set
		{
			if (!string.Equals(_bottomMessage, value, StringComparison.Ordinal))
			{
				_bottomMessage = value;
				// Every real change to the message rebuilds all pages through Recreate, because
				// the wrapper creator draws it on each page.
				OnBottomMessageChanged();
				OnPropertyChanged("BottomMessage");
			}
		}
	}

	private void OnBottomMessageChanged()
	{
		_documentPages.WrapperCreator.BottomMessage = BottomMessage;
		_documentPages.Recreate();
	}

	public string DocumentFullId
	{
		get
		{
			return _documentFullId;
		}
		set
		{
			if (!string.Equals(_documentFullId, value, StringComparison.Ordinal))
			{
				_documentFullId = value;
				OnDocumentFullIdChanged();
				OnPropertyChanged("DocumentFullId");
			}
		}
	}

	private void OnDocumentFullIdChanged()
	{
		_documentPages.WrapperCreator.DocumentFullId = DocumentFullId;
		_documentPages.Recreate();
	}

	public KPageProperties PageProperties
	{
		get
		{
			return _documentPages.WrapperCreator.PageProperties;
		}
		private set
		{
			if (!object.Equals(PageProperties, value))
			{
				// Null is rejected, and pages are rebuilt only when size, margin or orientation
				// differ, as KPageProperties.Equals compares exactly those three.
				if (value == null)
				{
					throw new ArgumentNullException("PageProperties");
				}
				if (!_documentPages.WrapperCreator.PageProperties.Equals(value))
				{
					_documentPages.WrapperCreator.PageProperties = value;
					_documentPages.Recreate();
				}
				OnPropertyChanged("PageProperties");
			}
		}
	}

	public Func<FrameworkElement> FooterCreator
	{
		get
		{
			return _documentPages.WrapperCreator.FooterCreator;
		}
		set
		{
			if (!object.Equals(FooterCreator, value))
			{
				_documentPages.WrapperCreator.FooterCreator = value;
				// Assigning a different delegate rebuilds all pages, even if it would produce the
				// same footer.
				_documentPages.Recreate();
				OnPropertyChanged("FooterCreator");
			}
		}
	}

	public SlicerMode PagesSlicerMode
	{
		get
		{
			return _documentPages.SlicerMode;
		}
		set
		{
			if (PagesSlicerMode != value)
			{
				_documentPages.SlicerMode = value;
				OnPropertyChanged("PagesSlicerMode");
			}
		}
	}

	public object SectionBoxDataContext
	{
		get
		{
			return _sections.SectionBoxDataContext;
		}
		set
		{
			if (!object.Equals(SectionBoxDataContext, value))
			{
				_sections.SectionBoxDataContext = value;
				OnPropertyChanged("SectionBoxDataContext");
			}
		}
	}

	public KSections Sections => _sections;

	public KDocument(IDocumentMetadata docMetadata)
		: this(docMetadata, new KPageProperties(docMetadata.Orientation))
	{
	}

	public KDocument(IDocumentMetadata docMetadata, KPageProperties pageProperties)
	{
		// The weak event manager lets the metadata object raise events without holding this
		// document alive, and an empty property name subscribes to changes of every property.
		PropertyChangedEventManager.AddHandler(docMetadata, Metadata_PropertyChanged, string.Empty);
		_documentScroller = new ScrollViewer
		{
			HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
		};
		_documentScroller.ScrollChanged += _documentScroller_ScrollChanged;
		_documentScroller.PreviewMouseWheel += DocumentScroller_PreviewMouseWheel;
		_documentViewbox = new Viewbox
		{
			Width = pageProperties.Size.Width,
			Height = pageProperties.Size.Height,
			VerticalAlignment = VerticalAlignment.Top
		};
		_viewboxStartWidth = _documentViewbox.Width;
		// The pages' width is set to the page width because UpdatewViewScale multiplies this width
		// by the scale to size the Viewbox.
		_documentPages = new KDocumentPages(new KWrapperCreator(pageProperties, null))
		{
			Width = pageProperties.Size.Width
		};
		KeyboardNavigation.SetTabNavigation(_documentPages, KeyboardNavigationMode.Contained);
		_documentViewbox.Child = _documentPages;
		_documentScroller.Content = _documentViewbox;
		_paginator = new KPaginator(_documentPages, _sections);
		_paginator.OnPagesUpdated += KPaginator_OnPagesUpdated;
		// These setters call Recreate on _documentPages, so they must run after it and the
		// paginator are created.
		BottomMessage = FooterText;
		DocumentFullId = docMetadata.DocumentFullId;
	}

	private void Metadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Metadata may change on another thread. Dispatcher.Invoke runs the handler synchronously
		// on the UI thread that owns the scroller.
		if (_documentScroller.CheckAccess())
		{
			Metadata_PropertyChangedInternal(sender, e);
		}
		else
		{
			_documentScroller.Dispatcher.Invoke(delegate
			{
				Metadata_PropertyChangedInternal(sender, e);
			});
		}
	}

	private void Metadata_PropertyChangedInternal(object sender, PropertyChangedEventArgs e)
	{
		if (sender is IDocumentMetadata documentMetadata)
		{
			if (e.PropertyName == "DocumentFullId")
			{
				DocumentFullId = documentMetadata.DocumentFullId;
			}
			else if (e.PropertyName == "Orientation")
			{
				// A new orientation keeps the current margin, and the constructor swaps the A4
				// width and height for Horizontal.
				PageProperties = new KPageProperties(PageProperties.Margin, documentMetadata.Orientation);
			}
			else if (e.PropertyName == "Margin")
			{
				PageProperties = new KPageProperties(documentMetadata.Margin, PageProperties.Orientation);
			}
		}
	}

	protected void _documentScroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		if ((e.HorizontalChange != 0.0 || e.VerticalChange != 0.0) && e.OriginalSource is ScrollViewer scrollViewer && scrollViewer == _documentScroller)
		{
			// This assumes all pages have equal height (extent divided by page count) and picks
			// the page under the viewport's middle. For example, with extent 3000, 3 pages, offset
			// 1200 and viewport 600, the middle is 1500, 1500/1000 = 1.5, truncated to 1, plus 1
			// gives page 2. CorrectPageNumber clamps the result.
			ChangePageNumber((int)((e.VerticalOffset + e.ViewportHeight / 2.0) / (e.ExtentHeight / _documentPages.Children.Count)) + 1);
		}
	}

	private void KPaginator_OnPagesUpdated(object sender, KPaginator.PagesUpdatedEventArgs e)
	{
		// New pages can change the pages' height, so the Viewbox size is recomputed before the
		// saved offset is restored, which needs the new extent.
		UpdatewViewScale();
		this.OnDocumentParamsChanged?.Invoke(this, new DocumentParamsChangedEventArgs(DocumentParamThatWasChanged.Pages));
		RevertScrollVerticalPosition();
		OnPropertyChanged("CurrentPageNumber");
		OnPropertyChanged("PagesCount");
	}

	public void CreatePages(bool forceCreate = false)
	{
		// Pagination runs immediately, and its results arrive through KPaginator_OnPagesUpdated.
		_paginator.UpdateNow();
	}

	public void AddSekcje(IEnumerable<FrameworkElement> sekcje, object dataContext = null)
	{
		foreach (FrameworkElement sekcjaElement in sekcje)
		{
			// Elements that already carry a KSekcja are added through it, and any other element is
			// wrapped in a new KSekcja.
			if (sekcjaElement is IControlKSekcja controlKSekcja)
			{
				AddSekcje(controlKSekcja.KSekcja, dataContext);
			}
			else
			{
				AddSekcje(new KSekcja(sekcjaElement, true), dataContext);
			}
		}
	}

	public void AddSekcje(IEnumerable<KSekcja> sekcje, object dataContext = null, bool skipSetDataContextWhenContainer = false)
	{
		foreach (KSekcja sekcja in sekcje)
		{
			// When the flag is set, sections without a control element are added with no data
			// context.
			AddSekcje(sekcja, (skipSetDataContextWhenContainer && sekcja.ControlElement == null) ? null : dataContext);
		}
	}

	public void AddSekcje(KSekcja sekcja, object dataContext = null)
	{
		// The data context is set only when both a context and a control element exist. Sections
		// are appended in call order.
		if (dataContext != null && sekcja != null && sekcja.ControlElement != null)
		{
			sekcja.ControlElement.DataContext = dataContext;
		}
		_sections.Add(sekcja);
	}

	public FrameworkElement GetViewControl()
	{
		return _documentScroller;
	}

	public void ViewScaleUp()
	{
		ChangeViewScale(_viewboxScale + VIEW_SCALE_STEP);
	}

	public void ViewScaleDown()
	{
		ChangeViewScale(_viewboxScale - VIEW_SCALE_STEP);
	}

	public virtual void ChangeViewScale(double newScale)
	{
		// The scale is clamped, so for example 0.2 − 0.2 = 0 becomes 0.2.
		if (newScale < VIEW_SCALE_MIN)
		{
			newScale = VIEW_SCALE_MIN;
		}
		else if (newScale > VIEW_SCALE_MAX)
		{
			newScale = VIEW_SCALE_MAX;
		}
		if (_viewboxScale != newScale)
		{
			// Scaling the offset by the same ratio keeps the same spot at the top. For example,
			// offset 500 at scale 1.0 becomes 600 at scale 1.2.
			double num = _documentScroller.VerticalOffset / _viewboxScale * newScale;
			if (double.IsNaN(num))
			{
				num = 0.0;
			}
			_viewboxScale = newScale;
			UpdatewViewScale();
			// The scroll is applied after the Viewbox is resized, so the larger extent can hold
			// the new offset.
			_documentScroller.ScrollToVerticalOffset(num);
			this.OnDocumentParamsChanged?.Invoke(this, new DocumentParamsChangedEventArgs(DocumentParamThatWasChanged.ViewScale));
		}
	}

	public void ShowAllInViewBox()
	{
		// The Viewbox is fitted to the scroller without changing _viewboxScale, so the next
		// UpdatewViewScale returns to the stored scale.
		_documentViewbox.Width = _documentScroller.ActualWidth;
		_documentViewbox.Height = _documentScroller.ActualHeight;
	}

	protected void UpdatewViewScale()
	{
		double num = _documentPages.Width * _viewboxScale;
		if (_documentViewbox.Width != num)
		{
			_documentViewbox.Width = num;
		}
		num = _documentPages.Height * _viewboxScale;
		if (_documentViewbox.Height != num)
		{
			_documentViewbox.Height = num;
		}
	}

	public string GetViewScaleString()
	{
		// The percentage comes from the Viewbox's actual width, so it also reflects
		// ShowAllInViewBox. For example, 952.44 / 793.70 gives 120%.
		return Math.Round(_documentViewbox.Width / _documentPages.Width * 100.0) + "%";
	}

	private void DocumentScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
	{
		// Each wheel event with Ctrl held changes the scale by one step, either 0.2 up or 0.2 down
		// depending on the sign of Delta.
		if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
		{
			if (e.Delta < 0)
			{
				ViewScaleDown();
			}
			else
			{
				ViewScaleUp();
			}
		}
	}

	internal KSections CloneAndFreezeSctions()
	{
		// Sections can be frozen only once, so calling PrepareForPrint a second time on the same
		// document throws.
		if (_sections.Freezed)
		{
			throw new Exception("Błąd wewnętrzny. Sekcje zostały wcześniej zamrożone. Dokument " + DocumentFullId);
		}
		return _sections.ShallowCloneAndFreeze();
	}

	public KPagesCopyForPrint PrepareForPrint()
	{
		// The print copy shares this view's wrapper creator and receives a shallow frozen clone of
		// the sections.
		return new KPagesCopyForPrint(_documentPages.WrapperCreator, CloneAndFreezeSctions());
	}

	public List<FrameworkElement> GetPagesA4ForPrint_tmp()
	{
		List<FrameworkElement> list = new List<FrameworkElement>();
		for (int i = 0; i < _documentPages.PagesCount; i++)
		{
			list.Add(_documentPages.GetDocumentPage(i));
		}
		return list;
	}

	public KMultiPagesCopy GetMulti_tmp()
	{
		return new KMultiPagesCopy { PrepareForPrint() };
	}

	/// <summary>
	/// Clamps the number to the range 1 to the page count, and returns 1 when there are no pages.
	/// </summary>
	protected int CorrectPageNumber(int pageNumber)
	{
		int num = _documentPages.Children.Count;
		if (num == 0)
		{
			return 1;
		}
		if (pageNumber > num)
		{
			return num;
		}
		if (pageNumber < 1)
		{
			return 1;
		}
		return pageNumber;
	}

	protected void ChangePageNumber(int pageNumber)
	{
		pageNumber = CorrectPageNumber(pageNumber);
		if (_currentPageNumber != pageNumber)
		{
			_currentPageNumber = pageNumber;
			// The event is raised only when the clamped number actually changes.
			this.OnDocumentParamsChanged?.Invoke(this, new DocumentParamsChangedEventArgs(DocumentParamThatWasChanged.CurrentPageNumber));
		}
	}

	public void GotoPage(int pageNumber)
	{
		if (PagesCount != 0)
		{
			pageNumber = CorrectPageNumber(pageNumber);
			// The page's top-left corner is transformed into Viewbox coordinates, which are
			// already scaled, so Y is the scroller offset that brings that page to the top.
			Point point = _documentPages.Children[pageNumber - 1].TransformToAncestor(_documentViewbox).Transform(new Point(0.0, 0.0));
			_documentScroller.ScrollToVerticalOffset(point.Y);
		}
	}

	public void Clear()
	{
		_sections.Clear();
		// Pages are rebuilt right away, so the view empties without waiting for the paginator.
		_documentPages.Recreate();
	}

	public void SaveScrollVerticalPosition()
	{
		VerticalScrollOffsetSave = _documentScroller.VerticalOffset;
	}

	public void RevertScrollVerticalPosition()
	{
		if (!double.IsNaN(VerticalScrollOffsetSave))
		{
			_documentScroller.ScrollToVerticalOffset(VerticalScrollOffsetSave);
			VerticalScrollOffsetSave = double.NaN;
		}
	}

	public void OnPropertyChanged(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
