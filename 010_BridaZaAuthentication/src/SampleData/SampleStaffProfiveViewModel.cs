namespace BridaZa.Authentication.SampleData
{
	using BridaZa.Authentication.Features.Staffs.ViewModels;

	/// <summary>
	/// Empty placeholder for design-time sample data; it has no members.
	/// </summary>
	internal class SampleStaffProfiveViewModel
	{
		public SampleStaffProfiveViewModel()
		{

		}
	}

}
