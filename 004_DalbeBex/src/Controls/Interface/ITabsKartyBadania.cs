using System;

namespace DalbeBex.Controls.Interface
{
    /// <summary>
    /// The tab strip of a study window (the study's cards).
    /// </summary>
    public interface ITabsKartyBadania
    {
        event EventHandler<TabListTabChangingEventArgs> OnTabChanging;
        event EventHandler<TabListTabChangedEventArgs> OnTabChanged;
    }
}
