namespace BridaZa.ElementySystemu.License.Status {
	/// <summary>
	/// Hack APP można uruchomić dzięki podstępnie utworzonemu plikowi licencji, ktoro jest keszowany na wszystkich komputerach i może zostać 
	/// wykorzystany nawet w innej bazie danych
	/// </summary>
	internal class HackLicenses {
	}
}
