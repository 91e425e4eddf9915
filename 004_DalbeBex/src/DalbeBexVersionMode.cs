namespace DalbeBex;

/// <summary>
/// Normal is 0, so it is the value of a default or unset field.
/// </summary>
public enum DalbeBexVersionMode : int
{
  /// <summary>
  /// Dalbebex Class is Flaged as a Demo Version
  /// <br/>Dalbebex Class is Flaged with Collection Language Invalid code ///!C
  /// on First line
  /// </summary>
  Demo = 1,
  /// <summary>
  /// Dalbebex Class is Flaged as a Debug Version
  /// <br/>Dalbebex Class is Flaged with comment line marker //!db or //!Db
  /// on the First Line
  /// </summary>
  Debug = 2,
  /// <summary>
  /// Dalbebex Releze Normal Operation
  /// </summary>
  Normal = 0,
  /// <summary>
  /// Passed to DalbeBexVersion.Check: stop when the library is not a normal release
  /// </summary>
  CheckExit = 3
}
