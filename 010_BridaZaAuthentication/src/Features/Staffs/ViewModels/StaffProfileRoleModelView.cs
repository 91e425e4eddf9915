/*
 * Presents one role type as a checkbox bound to the parent profile: IsChecked tests whether the
 * type is in the profile's CheckedRoleType, and setting it adds or removes the type, skipping the
 * change when the list already agrees so no duplicate entries appear. Name is the localized text
 * for the type, and Description starts empty.
 */
namespace BridaZa.Authentication.Features.Staffs.ViewModels
{
	using BridaZa.Authentication.Resources.Language;
	using Prism.Mvvm;

	using LanguageDict = DalbeBex.Resources.Lang.TextDict.LanguageDict;

	public class StaffProfileRoleModelView : BindableBase
	{
		private StaffProfileModelView profile;

		public string Name { get; private set; }
		public string Type { get; private set; }
		public string Description { get; private set; }
		public bool IsChecked
        {
			// Reads false when no profile is set.
			get => this.profile?.CheckedRoleType.Contains(this.Type) ?? false;
			set
            {
				if (this.profile != null)
				{
					if (value)
					{
						if (this.profile.CheckedRoleType.Contains(this.Type))
						{
							return;
						}
						this.profile?.CheckedRoleType.Add(this.Type);
					}
					else
					{
						if (!this.profile.CheckedRoleType.Contains(this.Type))
						{
							return;
						}
						this.profile?.CheckedRoleType.Remove(this.Type);
					}
				}
            }
        }

        public StaffProfileRoleModelView(StaffProfileModelView profile, string roleType)
        {
			this.profile = profile;
			this.Type = roleType;
			this.Name = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_USER, "Role." + roleType);
			this.Description = string.Empty;
        }
    }

}
