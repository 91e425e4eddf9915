/*
 * Builds a continuously sliced, non-printable document for editing the order of identifiers. The
 * constructor creates one IdentifiersOrderView and adds sections in this sequence: the view's
 * first part, an initially empty list section, the view's second part, a consents section bound to
 * the order's OrderConsentsVM, and the view's next-step text. The list section is then filled with
 * one child per identifier item, so the identifiers sit in the section placed between the two view
 * parts. Data contexts come from the passed view model, while the list and next-step sections get
 * null.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.General;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document
{
    public class IdentifierOrderEditDocument : BindableBase, IDocumentMetadata
    {
        IdentifiersOrderView _viewSource;
        KSekcja IdentifiersListSection { get; }
        public IdentifierOrderEditBookmarkVM IdentifierOrderEditVM { get; }

        public KDocument Document { get; }

        public IdentifierOrderEditDocument(IdentifierOrderEditBookmarkVM identifierOrderEditVM)
        {
            IdentifierOrderEditVM = identifierOrderEditVM;

            Document = new KDokument(this)
            {
                PagesSlicerMode = DalbeBex.Content.Documents.KDocumentMan.SlicerMode.Continuous,
                CanPrint = false,
            };

            _viewSource = new IdentifiersOrderView();

            Document.AddSekcje(new KSekcja(_viewSource.GetFirstPart(), true), identifierOrderEditVM);

            // The section is kept in IdentifiersListSection so that the loop below can add
            // children to it after it is already part of the document.
            Document.AddSekcje(IdentifiersListSection = new KSekcja(null, true), null);

            Document.AddSekcje(_viewSource.GetSecondPart(), identifierOrderEditVM);

            //========= Sekcje checkobox
            Document.AddSekcje(new KSekcja(new OrderConsentsPartView(), true), identifierOrderEditVM.OrderConsentsVM);
            //========= koniec

            Document.AddSekcje(new KSekcja(_viewSource.txtNextStepInfo, true), null);

            foreach (var item in identifierOrderEditVM.Order.IdentifierItems)
            {
                // Each identifier becomes its own child section, wrapped in a ContentControl that
                // cannot take keyboard focus.
                IdentifiersListSection.Children_Add(new KSekcja(new ContentControl() { Content = item, Focusable = false}, true) { OptionsAutoTopBorder = 2 });
            }
        }

        //========= interface IDocumentMetadata

        public string DocumentFullId => "Wprowadzanie_Licencji";

        public Orientation Orientation => Orientation.Vertical;

        public Thickness Margin => KPageProperties.DefaultPageMargin;
    }
}
