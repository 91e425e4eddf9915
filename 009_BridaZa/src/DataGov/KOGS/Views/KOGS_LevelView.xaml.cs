using System.Windows.Controls;

namespace BridaZa.DataGov.KOGS.Views
{
    /// <summary>
    /// One level of a KOGS card: the sphere, its tests with their results, the score and the
    /// examiner's remarks (the level is the data context).
    /// </summary>
    public partial class KOGS_LevelView : UserControl
    {
        public KOGS_LevelView() => InitializeComponent();
    }
}
