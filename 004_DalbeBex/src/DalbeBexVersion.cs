using System;

namespace DalbeBex;

/// <summary>
/// The build flag of this library. Check with CheckExit stops the program when the library is not
/// a normal release, telling the user to reinstall.
/// </summary>
public static class DalbeBexVersion
{
  public const DalbeBexVersionMode Mode = DalbeBexVersionMode.Normal;

  public static void Check(DalbeBexVersionMode mode)
  {
    if (mode == DalbeBexVersionMode.CheckExit && Mode != DalbeBexVersionMode.Normal)
      throw new Exception($"Błędna wersja pliku {System.Reflection.Assembly.GetExecutingAssembly().GetName().Name}.dll.\nNależy ponownie zainstalować program.");
  }
}
