using System.ComponentModel;
using System.Windows.Media.Animation;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// To prepare the Validation of a Data Properties in the Content of a Module
/// </summary>
/// <remarks>
/// <see cref="INotifyDataErrorInfo"/>, <see cref="System.ComponentModel.INotifyDataErrorInfo.ErrorsChanged"/>,
/// <see href="https://docs.microsoft.com/en-us/dotnet/api/system.componentmodel.inotifydataerrorinfo">Microsoft Documentation</see>
/// </remarks>
public interface IControlDataValidate: INotifyDataErrorInfo
{
  /// <summary>
  /// Prepare the raise errors, when is it possible or to be sure if the Content is not sinchronized with the current Data ID
  /// </summary>
  void PrepareToValidateData();

  /// <summary>
  /// To get the total error text to be shown in the UI to the user if he try to save it
  /// </summary>
  /// <returns></returns>
  string GetDataTextError();
}
