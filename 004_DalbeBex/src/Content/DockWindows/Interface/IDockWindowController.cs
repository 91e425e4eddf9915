using System.Threading.Tasks;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Selectors;
using DalbeBex.Language;
using System.ComponentModel;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows.Events;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Methods of a DockWindow with a Content, when setting this using the DockWindow make sure all is on a correct place and title
/// </summary>
public interface IDockWindowController : INotifyPropertyChanged, IControlCommand, IDockWindowWithInnerWindow
{
    #region Handle Process Busy Data Set
    
    /// <summary>
    /// Busy state is managed only inside this assembly: BeginIsBusy turns it on and EndIsBusy turns
    /// it off.
    /// </summary>
    protected internal bool IsBusy { get;  }
    internal void BeginIsBusy();
    internal void EndIsBusy();
    
    #region Components
  
  
    /// <summary>
    /// Control manager to identify the components that make sense to show on the dock Window
    /// </summary>
    KComponentsManager ComponentsManager { get; }
  
    /// <summary>
    ///   Content is the view/class to be shown
    /// </summary>
    DockWindowContentSelector DataTemplateSelector { get; }

    /// <summary>
    /// Shows a view model of this type with the given view in this window.
    /// </summary>
    void AddDataTemplate(System.Type data, System.Type view);
  
  #endregion 

  /// <summary>
  /// Windows Language manager
  /// </summary>
  ILanguageDict LanguageDict { get; }
  
  /// <summary>
  /// The user identity used for checks made by this window.
  /// </summary>
  IPrincipal CurrentPrincipal { get; }
  
  /// <summary>
  /// Method to pass a request to the DockWindow Controller
  /// </summary>
  /// <param name="type">request type</param>
  /// <param name="value">value to request</param>
  void Response(string type, params object[] value);
  /// <summary>
  /// The view model shown now, or null when there is none.
  /// </summary>
  IControl? CurrentViewModel { get; }
  
  /// <summary>
  /// Returns the module of type T registered on the controller, or null.
  /// </summary>
  T? GetModule<T>();
  
  #endregion
  
  public DockWindow DockWindow { get; }
  /// <summary>
  /// Internal save; the result tells whether the data was saved.
  /// </summary>
  internal Task<bool> SaveData();
  
  public bool IsReadOnly { get; set;}

  /// <summary>
  /// Applies the current style again to the displayed document.
  /// </summary>
  void UpdateDocumentStyle();
  

}

/// <summary>
/// The main application window.
/// </summary>
public interface IMainWindow : IDockWindowWithInnerWindow
{
  
  /// <summary>
  /// To know if the application is in the closing process
  /// </summary>
  bool IsClosing { get; }
}
