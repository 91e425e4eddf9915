using System.Windows.Controls;

namespace BridaZa.DataGov.KOGS.Views
{
    /// <summary>
    /// The results of one part of the school year on the profile card: the sphere
    /// classifications and the laterality model (the part is the data context).
    /// </summary>
    public partial class KOGS_PartView : UserControl
    {
        public KOGS_PartView() => InitializeComponent();

        public KOGS_PartView(string lateralizationName) : this()
        {
            lateralization.Text = lateralizationName;
        }
    }
}
