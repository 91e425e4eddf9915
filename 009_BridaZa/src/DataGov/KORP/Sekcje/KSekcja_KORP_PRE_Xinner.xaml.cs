/*
 * Fills a grid of up to thirteen CardFieldSfera cells for one KorpSfera from a card-definition XML
 * resource, and marks one row pair as selected. UstawSfere reads the XML element for the sfera's
 * Type and matches each row's age against the sfera's abilities. For each match it binds that
 * cell's text box to the DataContext and gives it the attempt data; cells left without data have
 * their caption collapsed. FavourPrzedzialWiekowy tags one umi/umip border pair by index. The
 * bindings use whatever DataContext is set when UstawSfere runs, so it must be assigned first.
 */
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace BridaZa.DataGov.KORP.Sekcje
{
    public partial class KSekcja_KORP_PRE_Xinner
    {
        /// <summary>
        /// Set by UstawSfere from the XML element's name attribute. SferaTitle is filled only once,
        /// from the first matched ability that has a Parent, and stays null otherwise.
        /// </summary>
        public string SferaName = null;
        public string SferaTitle = null;

        private readonly Brush grayBrush;
        private static readonly SolidColorBrush favourBrush = new SolidColorBrush(Color.FromArgb(255, 189, 243, 177));

        public KSekcja_KORP_PRE_Xinner()
        {
            InitializeComponent();
            // Read after InitializeComponent, because the named border umi1 is null until the XAML
            // is loaded.
            this.grayBrush = this.umi1.Background;
            isSet = false;
        }

        public bool isSet { get; private set; }

        public List<FrameworkElement> GetListOfSekcje()
        {
            var result = new List<FrameworkElement>();
            for (int i = 0; i < this.bdrCalaSfera.Children.Count; i++)
            {
                // The cast throws InvalidCastException if a child of bdrCalaSfera is not a
                // FrameworkElement. The returned list is a new list, so adding to or removing from
                // it does not change the panel.
                result.Add((FrameworkElement)this.bdrCalaSfera.Children[i]);
            }
            return result;
        }

        private void createBindingTextBox(TextBox txt, string name, bool convert = false)
        {
            Binding bnd;
            // Source is the DataContext object at call time, not a path to it, so a later
            // DataContext change does not move the binding. TwoWay with the PropertyChanged
            // trigger writes each keystroke back; with convert set, ConverterSferaValue sits
            // between the text and the source.
            bnd = new Binding
            {
                Source = DataContext,
                Path = new PropertyPath(name),
                Mode = BindingMode.TwoWay
            };
            if (convert)
            {
                bnd.Converter = new ConverterSferaValue();
            }
            bnd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            txt.SetBinding(TextBox.TextProperty, bnd);
        }

        private Elementy.CardFieldSfera Get_elem(string PWstr)
        {
            // Maps a row's age key to one of the thirteen cells in fixed order. Any other key
            // gives null, and UstawSfere then skips the row.
            switch (PWstr)
            {
                case "MSC_1_2":
                    return elem1;
                case "MSC_3_5":
                    return elem2;
                case "MSC_6_8":
                    return elem3;
                case "MSC_9_11":
                    return elem4;
                case "MSC_12_17":
                    return elem5;
                case "MSC_18_23":
                    return elem6;
                case "MSC_24_35":
                    return elem7;
                case "RZ_3":
                    return elem8;
                case "RZ_4":
                    return elem9;
                case "RZ_5":
                    return elem10;
                case "RZ_6":
                    return elem11;
                case "RZ_7":
                    return elem12;
                case "RZ_8_9":
                    return elem13;
                default:
                    return null;
            }
        }

        public bool UstawSfere(KorpSfera sfera, int version)
        {
            // The definition XML is loaded again from the application resources on every call. If
            // the root has no element named PRE- followed by the sfera Type, the next line throws
            // NullReferenceException.
            XElement xmlSfera = XDocument
                                    .Load(Application.GetResourceStream(new Uri("pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/DefinicjeKartKORP_PRE/DefinicjeKartKORP_PRE.xml", UriKind.Absolute)).Stream)
                                    .Root.Element("PRE-" + sfera.Type.ToString());
            SferaName = xmlSfera.Attribute("name").Value;
            IEnumerable<XElement> rowsPRE = xmlSfera.Elements("row");
            bool hasRowWithStar = false;

            foreach (XElement rowPRE in rowsPRE)
            {
                // A row is used only when some ability's Age equals the row's age attribute
                // exactly. If several abilities share that age, FirstOrDefault takes the first.
                var abil = sfera.Ability.FirstOrDefault(x => x.Age == rowPRE.Attribute("age").Value.ToString());
                if (abil != null)
                {
                    string age = rowPRE.Attribute("age").Value;
                    string attempt = rowPRE.Attribute("attempt").Value;
                    CardFieldSfera elem = Get_elem(age);
                    if (elem != null)
                    {
                        // The path comes from the cell's name: for elem7, Substring(4) gives "7",
                        // so the text box binds to P7. The binding is made even when the ability
                        // has no data for this attempt.
                        createBindingTextBox(elem.textBox, "P" + elem.Name.Substring(4), true);
                        var attemptData = abil.GetAttempt(attempt);
                        if (attemptData != null)
                        {
                            if ((SferaTitle == null) && (abil.Parent != null)) { SferaTitle = abil.Parent.Title; }
                            elem.SferaValue = attemptData;
                            elem.SferaValue.Attempt = attempt;
                            // An attempt string containing '*' anywhere makes the method return
                            // true; the flag only ever turns on.
                            hasRowWithStar = hasRowWithStar || attempt.IndexOf('*') >= 0;
                        }
                    }
                }
            }

            // Second pass over all thirteen cells by name: any cell that no row filled still has a
            // null SferaValue, and its cap_elemN caption is collapsed. Names that are not found
            // are skipped because of the as casts.
            for (int i = 1; i <= 13; i++)
            {
                CardFieldSfera elem = this.FindName("elem" + i.ToString()) as CardFieldSfera;
                if ((elem != null) && (elem.SferaValue == null))
                {
                    FrameworkElement caption = this.FindName("cap_elem" + i.ToString()) as FrameworkElement;
                    if (caption != null)
                    {
                        caption.Visibility = Visibility.Collapsed;
                    }
                }
            }
            return hasRowWithStar;
        }

        /// <summary>
        /// Index 1 to 13 maps to umi1..umi13 here and to umip1..umip13 in Get_umip; anything else
        /// gives null.
        /// </summary>
        private Border Get_umi(int PWint)
        {
            switch (PWint)
            {
                case 1:
                    return umi1;
                case 2:
                    return umi2;
                case 3:
                    return umi3;
                case 4:
                    return umi4;
                case 5:
                    return umi5;
                case 6:
                    return umi6;
                case 7:
                    return umi7;
                case 8:
                    return umi8;
                case 9:
                    return umi9;
                case 10:
                    return umi10;
                case 11:
                    return umi11;
                case 12:
                    return umi12;
                case 13:
                    return umi13;
                default:
                    return null;
            }
        }

        private Border Get_umip(int PWint)
        {
            switch (PWint)
            {
                case 1:
                    return umip1;
                case 2:
                    return umip2;
                case 3:
                    return umip3;
                case 4:
                    return umip4;
                case 5:
                    return umip5;
                case 6:
                    return umip6;
                case 7:
                    return umip7;
                case 8:
                    return umip8;
                case 9:
                    return umip9;
                case 10:
                    return umip10;
                case 11:
                    return umip11;
                case 12:
                    return umip12;
                case 13:
                    return umip13;
                default:
                    return null;
            }
        }

        internal void FavourPrzedzialWiekowy(int PWint)
        {
            // Only the pair at index PWint gets Tag "Select", and every other pair's Tag is
            // cleared. A PWint outside 1 to 13 clears all thirteen pairs, so this also works as a
            // reset.
            for (int cmp = 1; cmp <= 13; cmp++)
            {
                var elem_umi = Get_umi(cmp);
                var elem_umip = Get_umip(cmp);
                if (cmp == PWint)
                {
                    elem_umi.Tag = "Select";
                    elem_umip.Tag = "Select";
                }
                else
                {
                    elem_umi.Tag = null;
                    elem_umip.Tag = null;
                }
            }
        }
    }
}
