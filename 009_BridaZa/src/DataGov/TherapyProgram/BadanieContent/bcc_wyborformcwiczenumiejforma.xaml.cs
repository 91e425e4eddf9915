/*
 * For users in ExtendedEditor access mode, the checkboxes give the bound
 * TherapyProgramFormaCwiczenia a ResourceName when checked and clear it when unchecked. A new name
 * combines the age range matched to the enclosing cel's IdAge, the proba's Attempt and a number
 * one above the count of already-named formy in that proba. The number goes up until no forma in
 * the proba uses the name. VisibilityEditing exposes the same access-mode check to the view.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Authentication;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;
using PropertyChanged;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_WyborFormCwiczenUmiejForma.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class BCC_WyborFormCwiczenUmiejForma : System.Windows.Controls.UserControl, IBadanieContent
    {

        public BCC_WyborFormCwiczenUmiejForma()
        {
            InitializeComponent();
        }

        #region IBadanieContent Members

        

        /// <summary>
        /// The explicit interface implementation returns no style resources.
        /// </summary>
        StyleResources IBadanieContent.StyleDefinition
        {
            get
            {
                return null;
            }
        }
        FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }
        #endregion
        /// <summary>
        /// WPF bindings set this property through SetValue directly, so the wrapper's check and
        /// message box run only when code assigns VisibilityCheck.
        /// </summary>
        public static readonly DependencyProperty VisibilityCheckProperty = DependencyProperty.Register("VisibilityCheck", typeof(Visibility), typeof(BCC_WyborFormCwiczenUmiejForma));
        public Visibility VisibilityCheck
        {
            get => (Visibility)GetValue(VisibilityCheckProperty);
            set
            {
                if (VisibilityCheck != value)
                {
                    MessageBox.Show(value.ToString());
                    SetValue(VisibilityCheckProperty, value);
                }
            }
        }

        /// <summary>
        /// Worked out on each read from the current principal, which must be a KomIdentity or the
        /// cast throws.
        /// </summary>
        public Visibility VisibilityEditing
        {
            get
            {
                if (((KomIdentity)Thread.CurrentPrincipal.Identity).GetSpecyficAccessMode == SpecyficAccessMode.ExtendedEditor)
                {
                    return Visibility.Visible;
                }
                else { return Visibility.Collapsed; }
            }
        }
        #region WyborFormCwiczen

        /// <summary>
        /// A name is assigned only when the forma has none yet, so checking again keeps an existing
        /// name.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (((KomIdentity)Thread.CurrentPrincipal.Identity).GetSpecyficAccessMode == SpecyficAccessMode.ExtendedEditor)
            {


                var ptForma = ((sender as FrameworkElement)?.DataContext) as KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramFormaCwiczenia;
                // Starts at 1, so the first candidate is numbered one above the count of named
                // formy.
                int addCounter = 1;
                if (ptForma != null)
                {
                    var fileName = string.Empty;

                    if (string.IsNullOrWhiteSpace(ptForma.ResourceName))
                    {
                        var tc = ptForma.TherapyProgram;

                        if (tc != null)
                        {
                            // The age collection comes from the DocumentSchemaManager above the
                            // forma's TherapyProgram; if any link is missing, no name is assigned.
                            var ac = (tc as KDocuments.BridaZa.Schema.Primitives.SchemaElementChanged)?.FindParent<KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager>()?.AgeCollection;
                            if (ac != null)
                            {
                                // Ages are matched by AgeCodeName against the IdAge of the
                                // enclosing TherapyProgramCelSzczegolowy.
                                var age = ac.Ages.FirstOrDefault(x => x.AgeCodeName == (ptForma.FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramCelSzczegolowy>().IdAge));
                                if (age != null)
                                {

                                    var loop = true;
                                    while (loop == true)
                                    {
                                        loop = false;
                                        // Example: ShowInYear true, From 3, To 5, Attempt 2 and
                                        // two named formy give "r3-5_2_3". When To is not above
                                        // From, the range is just "r3". On a clash, addCounter
                                        // becomes 2 and "r3-5_2_4" is tried next.
                                        fileName = (age.ShowInYear ? "r" : "m") + age.From.ToString() + (age.To > age.From ? "-" + age.To.ToString() : "") + "_" + (ptForma.FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>().Attempt) + "_" + (CountFiles(ptForma) +addCounter).ToString();

                                        // Checks every forma under every Umiejetnosc of the proba
                                        // and stops at the first clash to retry.
                                        foreach (var pu in (ptForma.FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>().Umiejetnosci))
                                        {
                                            if (pu.FormyCwiczen.FirstOrDefault(x => x.ResourceName == fileName) != null)
                                            {
                                                loop = true;
                                                addCounter++;
                                                break;
                                            }
                                        }

                                    }

                                    // Reached only when a matching age was found; otherwise
                                    // ResourceName stays blank.
                                    ptForma.ResourceName = fileName;

                                }
                            }
                        }
                    }
                }
            }
        }

        private int CountFiles(KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramFormaCwiczenia ptForma)
        {
            return CountFilesB(ptForma);
        }

        /// <summary>
        /// Counts the formy with a non-blank ResourceName across all Umiejetnosci of the forma's
        /// proba; the forma being named is not counted while its name is blank.
        /// </summary>
        public static int CountFilesB(KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramFormaCwiczenia ptForma)
        {
            int ccc = 0;
            foreach (var pu in (ptForma.FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>().Umiejetnosci))
            {
                foreach (var puf in pu.FormyCwiczen)
                {
                    if (!string.IsNullOrWhiteSpace(puf.ResourceName))
                    {
                        ccc++;
                    }
                }
            }
            return ccc;
        }

        /// <summary>
        /// Clears the name only in ExtendedEditor mode; in any other mode, unchecking leaves
        /// ResourceName as it is.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((KomIdentity)Thread.CurrentPrincipal.Identity).GetSpecyficAccessMode == SpecyficAccessMode.ExtendedEditor)
            {


                var ptForma = ((sender as FrameworkElement)?.DataContext) as KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramFormaCwiczenia;
                if (ptForma != null)
                {
                    if (!string.IsNullOrWhiteSpace(ptForma.ResourceName))
                    {
                        ptForma.ResourceName = string.Empty;
                    }

                }
            }
        }
        #endregion
    }
}
