/*
 * Declares an internal class with only an empty constructor.
 */
namespace BridaZa.Authentication.SampleData
{
	internal class SampleStaffProfiveViewModel
	{
		public SampleStaffProfiveViewModel()
		{

		}
	}

}
