namespace BridaZa.OrganizationalUnit.Features.PanelSettings
{
    /// <summary>
    /// Logika interakcji dla klasy OrganitzationnalUnitSetting.xaml
    /// </summary>
    public partial class OrganitzationnalUnitSettingView 
    {
        /// <summary>
        /// A new view is built on each GetView call; the view model is not set here.
        /// </summary>
        public OrganitzationnalUnitSettingView()
        {
            InitializeComponent();
            
        }
    }
}
