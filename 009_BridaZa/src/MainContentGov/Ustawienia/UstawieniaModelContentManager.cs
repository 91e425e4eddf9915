using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.Stuff.Services;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// A model manager shown as a settings panel of <see cref="UstawieniaDockWindow"/>: the stack of
    /// models (e.g. the therapy programme editor) with the titles of the model on top.
    /// </summary>
    public class UstawieniaModelContentManager : ModelContentManager, IDockWindowContentSetting
    {
        private readonly UstawieniaDockWindow _mainContent;

        public UstawieniaModelContentManager(IBridaZaWindow mainWindow, UstawieniaDockWindow mainContent) : base(mainWindow)
        {
            _mainContent = mainContent;
        }

        public bool CanChange => true;

        public void BeforeChangeContent() { }

        public IDockWindowContentSetting Parent => _mainContent;

        public string Title => CurrentModel?.Title ?? _mainContent.Title;

        public string ShortTitle => CurrentModel?.ShortTitle ?? Title;
    }
}
