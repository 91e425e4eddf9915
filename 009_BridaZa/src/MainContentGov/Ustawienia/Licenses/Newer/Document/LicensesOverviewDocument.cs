/*
 * Builds a paged license overview document from a view model: a page header, fixed view parts, and
 * two empty sections that are filled from the license list and, unless only permissions are shown,
 * from the order history. The constructor fills both sections once and then subscribes through
 * weak event handlers, so later changes rebuild them. When the license status view model reports a
 * new LicenseItems value, a sorted copy is made, and that copy's changes are followed instead.
 * Dispose removes these handlers.
 */
using DalbeBex.Content.Documents;

using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;

public class LicensesOverviewDocument : IDisposable, IDocumentMetadata, INotifyPropertyChanged, ICard {
    private readonly LicensesOverviewView _viewSource;
    private ObservableCollection<LicenseVMItem> _bindLicenseItems;
    private KSekcja LicensesSection { get; }
    /// <summary>
    /// Stays null when viewPermissionsOnly is true, because the constructor then adds no history
    /// sections.
    /// </summary>
    private KSekcja HistorySection { get; }
    public LicensesOverviewBookmarkVM LicensesOverviewVM { get; }

    public KDocument Document { get; }

    public LicensesOverviewDocument(LicensesOverviewBookmarkVM licenseOverviewVM, bool viewPermissionsOnly) {
        LicensesOverviewVM = licenseOverviewVM;

        Document = new KDokument(this) { PagesSlicerMode = DalbeBex.Content.Documents.KDocumentMan.SlicerMode.Paged };

        _viewSource = new LicensesOverviewView();

        var pageHeader = new PageHeader(this);
        pageHeader.PageId = "-1";

        Document.AddSekcje(pageHeader.GetKSekcja());
        Document.AddSekcje(new KSekcja(_viewSource.GetFirstPart()), licenseOverviewVM);
        // Empty placeholder with no view model. Its children come only from
        // LicenseItems_CollectionChanged.
        Document.AddSekcje(LicensesSection = new KSekcja (), null);
        Document.AddSekcje(new KSekcja(_viewSource.GetSecondPart(viewPermissionsOnly)), licenseOverviewVM);
        if (!viewPermissionsOnly) {
            Document.AddSekcje(new KSekcja(_viewSource.GetHistoryTopPart()), licenseOverviewVM);
            Document.AddSekcje(HistorySection = new KSekcja(), null);
            Document.AddSekcje(new KSekcja(_viewSource.GetHistoryBottomPart()), licenseOverviewVM);
            // Called directly, with null event arguments, to fill the history before subscribing.
            // The handler never reads its arguments.
            HistoryItems_CollectionChanged(LicensesOverviewVM.OrdersHistoryVM.HistoryItems, null);
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(LicensesOverviewVM.OrdersHistoryVM.HistoryItems, nameof(INotifyCollectionChanged.CollectionChanged), HistoryItems_CollectionChanged);
        }
        // A simulated LicenseItems change builds the first sorted copy and attaches to it, using
        // the same path as later real changes.
        LicenseStatusVM_PropertyChanged(LicensesOverviewVM.LicenseStatusVM, new PropertyChangedEventArgs(nameof(LicenseStatusVM.LicenseItems)));

        WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(LicensesOverviewVM.LicenseStatusVM, nameof(INotifyPropertyChanged.PropertyChanged),
            LicenseStatusVM_PropertyChanged);
    }
    private void LicenseStatusVM_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (e.PropertyName == nameof(LicenseStatusVM.LicenseItems)) {
            // Detaches from the previous copy first, so a replaced copy can no longer rebuild the
            // section.
            if (_bindLicenseItems != null) {
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(_bindLicenseItems,
                    nameof(INotifyCollectionChanged.CollectionChanged), LicenseItems_CollectionChanged);
            }
            // The copy is sorted by DisplayName; for example, items "B" and "A" are shown as "A"
            // then "B". Because it is a new collection, later edits to the view model's own list
            // show up only after LicenseItems is raised again.
            _bindLicenseItems = new ObservableCollection<LicenseVMItem>(((LicenseStatusVM)sender).LicenseItems.OrderBy(x => x.DisplayName));
            LicenseItems_CollectionChanged(_bindLicenseItems, null);

            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(_bindLicenseItems,
                nameof(INotifyCollectionChanged.CollectionChanged), LicenseItems_CollectionChanged);
        }
    }
    /// <summary>
    /// Clears and rebuilds the whole section on every call and ignores the event arguments, so null
    /// arguments are accepted. Each item is wrapped in a ContentControl with a top border of 2 and
    /// a bottom border of 1.
    /// </summary>
    private void LicenseItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        var sources = (ObservableCollection<LicenseVMItem>)sender;
        LicensesSection.Children_Clear();
        foreach (var item in sources) {

            LicensesSection.Children_Add(new KSekcja(new ContentControl { Content = item }) { OptionsAutoTopBorder = 2, OptionsAutoBottomBorder = 1 });
        }
    }
    /// <summary>
    /// Works like LicenseItems_CollectionChanged, but for history items. It is wired up only when
    /// the history sections exist.
    /// </summary>
    private void HistoryItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        var sources = (ObservableCollection<HistoryVMItem>)sender;
        HistorySection.Children_Clear();
        foreach (var item in sources) {

            HistorySection.Children_Add(new KSekcja(new ContentControl { Content = item }) { OptionsAutoTopBorder = 2, OptionsAutoBottomBorder = 1 });
        }
    }
    /// <summary>
    /// Detaches all three handlers that the constructor and LicenseStatusVM_PropertyChanged
    /// registered.
    /// </summary>
    public void Dispose () {
        if (_bindLicenseItems != null) {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(_bindLicenseItems,
                nameof(INotifyCollectionChanged.CollectionChanged), LicenseItems_CollectionChanged);
        }
       WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(LicensesOverviewVM.LicenseStatusVM, nameof(INotifyPropertyChanged.PropertyChanged),
            LicenseStatusVM_PropertyChanged);
        WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(LicensesOverviewVM.OrdersHistoryVM.HistoryItems,
            nameof(INotifyCollectionChanged.CollectionChanged), HistoryItems_CollectionChanged);
         GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The document's own id. The ICard implementation below exposes a different DocumentFullId of
    /// "-1".
    /// </summary>
    public string DocumentFullId => "Licencje";
    public Orientation Orientation => Orientation.Vertical;
    public Thickness Margin => KPageProperties.DefaultPageMargin;


    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) { PropertyChanged?.Invoke(this, e); }

    /// <summary>
    /// Explicit ICard members keep the card values apart from the public members that have the same
    /// names.
    /// </summary>
    string ICard.Title => "";
    string ICard.KartaCode => "";
    string ICard.HeaderName => "PRZEGLĄD LICENCJI";
    string ICard.DocumentFullId => "-1";
    string ICard.HeaderLogoResourceName => "NOTE";
}
