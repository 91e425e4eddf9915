using System;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Language;
using System.Windows;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// A window that hosts an inner window and can show message boxes.
/// </summary>
public interface IDockWindowWithInnerWindow : IDockWindowWithInnerWindowCloseInnerWindow
{
  /// <summary>
  ///   Window view/class to show on DockWindow
  /// </summary>
  IControl InnerWindow { get; set;  }

  /// <summary>
  /// To Inform the DockWindow that the InnerWindow want to be closed.
  /// </summary>
  event EventHandler<EventCloseInnerWindowArgs> CloseInnerWindow;

  /// <summary>
  /// Method to show the user the messageBox of the KMVVM in the Window (main or secondary)
  /// </summary>
  /// <param name="title">Title to show in the MessageBox</param>
  /// <param name="text">Text to show on MessageBox</param>
  /// <param name="buttons"><see cref="MessageBoxButton"/></param>
  /// <param name="eventHandler">Event to trigger on the Actions</param>
  MessageBoxVM ShowMessageBox(string title, string text, MessageBoxButton buttons, EventHandler<MessageBoxResultReturn>? eventHandler= null);

  /// <summary>
  /// The WPF Window that hosts this content.
  /// </summary>
  Window GetWindow();

  /// <summary>
  /// Force close the Window that shows this Content
  /// </summary>
  void CloseContent();
}

/// <summary>
/// Separate contract so that a caller can close the inner window without the full interface.
/// </summary>
public interface IDockWindowWithInnerWindowCloseInnerWindow
{
  void InnerWindowClose();
}
