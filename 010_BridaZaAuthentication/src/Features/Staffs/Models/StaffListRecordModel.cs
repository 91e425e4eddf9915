/*
 * Holds one staff row for the list grid; the list view model sets Id and three text fields,
 * leaving Specjalnosc and NextVisit unset.
 */
namespace BridaZa.Authentication.Features.Staffs.Models
{
	using System;

	public class StaffListRecordModel
	{
		public int Id { get; set; }
		public string Imie { get; set; }
		public string Nazwisko { get; set; }
		public string Specjalnosc { get; set; }
		public DateTime NextVisit { get; set; }
		public string Stanowisko { get; set; }
	}
}
