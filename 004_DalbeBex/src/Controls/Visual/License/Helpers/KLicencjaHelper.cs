/*
 * Builds a paged KDocument listing license orders. For each order from the view model, it appends
 * a header section that starts a new page, then the order block, a table header, one row per
 * license, a table footer and the instruction sections. Module symbols map to application resource
 * keys, which are resolved to DrawingImage logos. A row with one logo sets ModuleLogo; a row with
 * several fills the Logo grid instead. The class also supplies the document id, vertical
 * orientation and default page margin.
 */
using DalbeBex.Common.PrintLicenses;
using DalbeBex.Content.Documents;
using DalbeBex.Common.PrintLicenses.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DalbeBex.Controls.Visual.License.Helpers
{
  public class KLicencjaHelper : IDocumentMetadata, INotifyPropertyChanged
  {
    /// <summary>
    /// Each symbol lists its logo resource keys in display order; the bundle symbols PAK1 and PAK2
    /// list several, so their rows show several logos.
    /// </summary>
    public static readonly Dictionary<string, string[]> ResourcesForModuleSymbol = new Dictionary<string, string[]>
    {
      {"KORP", new string[] {"cert_wmf_korp"}},
      {"KOZE", new string[] {"cert_wmf_koze"}},
      {"KOLD", new string[] {"cert_wmf_kold"}},
      {"KOSF", new string[] {"cert_wmf_kosf"}},
      {"DJ", new string[] {"cert_wmf_dj"}},
      {"PTRP", new string[] {"cert_wmf_korpT"}},
      {"PTLD", new string[] {"cert_wmf_koldT"}},
      {"KOGS", new string[] {"cert_wmf_kogs"}},
      {"PAK1", new string[] {"cert_wmf_kosf", "cert_wmf_kojd", "cert_wmf_dj" }},
      {"PAK2", new string[] {"cert_wmf_korp", "cert_wmf_koze", "cert_wmf_kold", "cert_wmf_kosf", "cert_wmf_dj", "cert_wmf_kogs"}}
    };

    private FrameworkElement FooterCreator() => new PageFooter();

    public KDocument CreateDocument(ICertsViewModel cvm)
    {
      // A null view model gives an empty collection, so the document is returned with no sections.
      ObservableCollection<LicenseOrder> orders = cvm == null ? new ObservableCollection<LicenseOrder>() : cvm.GetLicenseOrders();

      KDocument doc = new(this);
      if(orders.Count()>0)
      {
        int pageCounter = 0;

        foreach (var lo in orders)
        {
          doc.AddSekcje(new PageHeader().GetKSekcja());

          // Overwrites each order's Comment with a zero-based sequence number: "0" for the first
          // order, "1" for the second.
          lo.Comment = pageCounter++.ToString();

          var lic = new KLicencja { DataContext = lo };
          doc.AddSekcje(lic.GetKSekcja());

          var tableheader = new KLicencjaTableHeader();
          doc.AddSekcje(tableheader.GetKSekcja());


          foreach (var license in lo.Licenses)
          {
            var kTabelaLicencjaWiersz = new KLicencjaTableRow { DataContext = license };
            var drawingImages = GetDrawingImageForModule(license.ModuleSymbol);

            // A license whose Enabled is false shows its id text struck through.
            if (license.Enabled == false)
            {
              kTabelaLicencjaWiersz.tbIdLicense.TextDecorations = TextDecorations.Strikethrough;
            }

            // For several images, the template's Logo grid children are cleared and replaced by
            // one Image per resource. Each Image copies its margin and width from reModuleLogo.
            if (drawingImages != null && drawingImages.Count() > 1)
            {
              kTabelaLicencjaWiersz.Logo.Children.Clear();
              
              for (int i = 0; i < drawingImages.Count(); i++) {
                var image = new Image
                {
                  Source = drawingImages[i], // discovered correspondent resource
                  Margin = kTabelaLicencjaWiersz.reModuleLogo.Margin,
                  Width = kTabelaLicencjaWiersz.reModuleLogo.Width
                };
                kTabelaLicencjaWiersz.Logo.Children.Add(image);
              }
              
              doc.AddSekcje(kTabelaLicencjaWiersz.GetKSekcja());
            }
            else
            {
              // An unknown symbol leaves the logo empty; a single-key entry uses its only image.
              kTabelaLicencjaWiersz.ModuleLogo.Source = drawingImages == null ? null : drawingImages[0]; // discovered correspondent resource
              doc.AddSekcje(kTabelaLicencjaWiersz.GetKSekcja());
            }
          }

          var footer = new KLicencjaTableFooter { DataContext = lo };
          doc.AddSekcje(footer.GetKSekcja());

          var lisencjaInstruct = new KLicencjaInstrukcja { DataContext = lo };
          doc.AddSekcje(lisencjaInstruct.GetListOfSekcje());
        }
      }

      return doc;
    }

    /// <summary>
    /// Virtual so a subclass can supply images another way. FindResource throws when the key is not
    /// found, and the cast fails if the resource is not a DrawingImage.
    /// </summary>
    public virtual DrawingImage GetApplicationResource(string xkey) => (DrawingImage)System.Windows.Application.Current.FindResource(xkey);

    public event PropertyChangedEventHandler PropertyChanged;

    public string DocumentFullId { get; } = "Lic";
    public Orientation Orientation { get; } = Orientation.Vertical;
    public Thickness Margin => KPageProperties.DefaultPageMargin;
    /// <summary>
    /// Returns null for a symbol not in the table, otherwise one image per key in the table's
    /// order.
    /// </summary>
    public DrawingImage[] GetDrawingImageForModule(string moduleSymbol)
    {
      if (ResourcesForModuleSymbol.TryGetValue(moduleSymbol, out var drawingResourcesForModuleSymbol))
        return drawingResourcesForModuleSymbol.Select(GetApplicationResource).ToArray();

      return null;
    }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      PropertyChanged?.Invoke(this, e);
    }
  }
}
