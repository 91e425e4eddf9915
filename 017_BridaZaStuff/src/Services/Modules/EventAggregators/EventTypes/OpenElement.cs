/*
 * An immutable value type describing an element to open in a dock window: its name, id, open mode
 * and an optional bookmark name.
 */
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;

public struct OpenElement {
    #region Properties

    public int Id { get; }
    public string Name { get; }
    public IDockWindowWithInnerWindow DockWindow { get; }
    public string BookmarkName { get; }
    public int OpenMode { get; }

    #endregion Properties

    #region Constructor

    /// <summary>
    /// BookmarkName defaults to an empty string rather than null when no bookmark is given.
    /// </summary>
    public OpenElement(string name, int id, IDockWindowWithInnerWindow dockWindow, int openMode) {
        Name = name;
        Id = id;
        DockWindow = dockWindow;
        OpenMode = openMode;
        BookmarkName = string.Empty;
    }

    /// <summary>
    /// With no id given, Id is set to -1.
    /// </summary>
    public OpenElement(string name, IDockWindowWithInnerWindow dockWindow, int openMode) : this(name, -1, dockWindow, openMode) {
    }

    /// <summary>
    /// Chains to the four-argument constructor, then replaces the empty BookmarkName.
    /// </summary>
    public OpenElement(string name, int id, IDockWindowWithInnerWindow dockWindow, int openMode, string bookmarkSelected) : this(name, id, dockWindow, openMode) {
        BookmarkName = bookmarkSelected;
    }

    #endregion Constructor
}
