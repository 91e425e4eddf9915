/*
 * Delegate signature for ModelChangedEventArgs handlers, the type of
 * INotifyModelChanged.ModelChanged.
 */
using DalbeBex.Controls.Events;
namespace CSharpClasses.Controls.Events;

public delegate void ModelChangedEventHandler(object sender, ModelChangedEventArgs e);
