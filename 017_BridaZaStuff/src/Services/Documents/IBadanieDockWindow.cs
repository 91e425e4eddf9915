using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls.Interface;

namespace BridaZa.Stuff.Services.Documents
{
    /// <summary>
    /// Dock window hosting a study: tabs, hint panels and content.
    /// </summary>
    public interface IBadanieDockWindow : IDockWindowWithInnerWindow, IDockWindowWithInnerWindowCloseInnerWindow
    {
        ITabsKartyBadania TabsKartyBadania { get; }
        UIElementCollection PanelPodpowiedziOgolny { get; }
        UIElementCollection PanelPodpowiedziWalidacja { get; }
        CheckBox ShowHelper { get; }

        object DataContext { get; set; }

        /// <summary>
        /// <para>Ustawienie kontenera, który nie jest karta, przyjmie wartość domyślną</para>
        /// <para>jeżeli nie jest wartoscia false przyjmie wartość false</para>
        /// </summary>
        /// <param name="content"></param>
        /// <param name="contentContainerEnabled"></param>
        void SetContent(IBadanieContentModelView content, bool? contentContainerEnabled = null, bool skipUpdateAndSpellChecker = false);
        /// <summary>
        /// Also returns, through the out parameter, whether the container is enabled.
        /// </summary>
        IBadanieContentModelView GetContent(out bool contentContainerEnabled);
        /// <summary>
        /// Checks whether the current user may access the document.
        /// </summary>
        bool CheckAccessToDoc();
        void NotifyBadanieContentChanged();
        void Update();
    }
}
