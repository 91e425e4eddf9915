/*
 * Exposes one certificate column of the profile's current user row for binding: Value reads and
 * writes the column named "Certyfikat" plus the certificate type, and Name is the localized label
 * for that type.
 */
namespace BridaZa.Authentication.Features.Staffs.ViewModels
{
	using Prism.Mvvm;

	using LanguageDict = DalbeBex.Resources.Lang.TextDict.LanguageDict;

	public class StaffProfileCertificateModelView : BindableBase
	{
		private StaffProfileModelView profile;
		private string certType;

		public string Name { get; private set; }
		public string Value
        {
			// Returns null while the profile has no loaded row or the cell is not a string.
			get => this.profile.StaffCurrentDataRow != null ? this.profile?.StaffCurrentDataRow["Certyfikat" + this.certType] as string : null;
			set
            {
				// Writes and notifies only when the row exists and the new text differs from the
				// stored one.
				if (this.profile.StaffCurrentDataRow != null && !string.Equals(this.profile.StaffCurrentDataRow["Certyfikat" + this.certType] as string, value))
                {
                    this.profile.StaffCurrentDataRow["Certyfikat" + this.certType] = value;
					this.RaisePropertyChanged(nameof(this.Value));
                }
			}
        }

		public StaffProfileCertificateModelView(StaffProfileModelView profile, string certType)
        {
			this.profile = profile;
			this.certType = certType;
			this.Name = LanguageDict.GetTextPath(Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Certificate." + certType);
        }
    }

}
