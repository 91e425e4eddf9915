using System.Threading.Tasks;
namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Interface to allows to load and save the data
/// </summary>
// ReSharper disable once InconsistentNaming
public interface IControlDataLoadSave
{
  /// <summary>
  /// To determine the data are different from the real one pr not
  /// </summary>
  bool HasDataChanges { get; }

  /// <summary>
  /// To permit to save data when it is possible to do it
  /// </summary>
  bool CanDataSave { get; }

  /// <summary>
  /// Handler for DataChangesChanged; it receives only the sender, so listeners read HasDataChanges
  /// again.
  /// </summary>
  delegate void DataChangesChangedHandler(object sender);

  /// <summary>
  /// Checks the data and throws exceptions when it is not allows the data to be saved.
  /// </summary>
  bool CheckDataToSave();

  /// <summary>
  /// Load the data form the source, must be disponible to be saved
  /// </summary>
  Task LoadData();

  /// <summary>
  /// Save the Data to the Datasource, must check the data integrity
  /// </summary>
  Task SaveData();

  /// <summary>
  /// Cancel the changes, right now or when back from backup data chnges to send between client and server
  /// </summary>
  void RejectChanges();

  /// <summary>
  /// If set the data source cannot be changed, sets to a default value
  /// </summary>
  bool IsReadOnly { get; }

  /// <summary>
  /// Raised when HasDataChanges may have changed.
  /// </summary>
  event DataChangesChangedHandler DataChangesChanged;
}
