/*
 * Carries one DocumentParamThatWasChanged value to event handlers; the constructor fixes it, and
 * it cannot be reassigned afterwards.
 */
using System;

namespace DalbeBex.Content.Documents;

/// <summary>
/// Tells which document parameter changed.
/// </summary>
public class DocumentParamsChangedEventArgs : EventArgs
{
  public DocumentParamThatWasChanged ParamThatWasChanged { get; }

  public DocumentParamsChangedEventArgs(DocumentParamThatWasChanged paramThatWasChanged)
  {
    ParamThatWasChanged = paramThatWasChanged;
  }
}
