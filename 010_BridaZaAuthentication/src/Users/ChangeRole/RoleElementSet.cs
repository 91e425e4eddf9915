/*
 * Holds one role choice for a checkbox list: IsChecked raises change notification, while
 * IsCheckedOriginal keeps the constructor value, so comparing the two shows whether the choice was
 * changed.
 */
namespace BridaZa.Authentication.Users.ChangeRole
{
	using Prism.Mvvm;

	public class RoleElementSet : BindableBase
	{
		private bool isChecker;

		public int Id { get; }
		public string Name { get; }
		public string Description { get; }
		public bool IsChecked
		{
			get => this.isChecker;
			set => this.SetProperty(ref this.isChecker, value, nameof(this.IsChecked));
		}
		public bool IsCheckedOriginal { get; }
		public string ToolTip { get; }

		public RoleElementSet(int id, string name, string description, bool isChecked, string toolTip)
		{
			this.Id = id;
			this.Name = name;
			this.Description = description;
			this.isChecker = isChecked;
			this.IsCheckedOriginal = this.IsChecked;
			this.ToolTip = toolTip;
		}
	}

}
