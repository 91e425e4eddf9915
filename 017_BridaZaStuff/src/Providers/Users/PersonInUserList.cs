/*
 * Immutable user-list entry holding a display name and an optional certificate code. As a record,
 * it compares by these values.
 */
namespace BridaZa.Stuff.Providers.Users {
    public record PersonInUserList {
        public string Name { get; }
        public string CertificateCode { get; }

        public PersonInUserList(string name, string certificateCode) {
            Name = name;
            CertificateCode = certificateCode;
        }
        public PersonInUserList(string name) : this(name, null) { }

        /// <summary>
        /// For "A", "B", "C" the name is "A B, C"; an empty or null position gives "A B".
        /// </summary>
        public PersonInUserList(string firstname, string lastname, string position, string certificateCode) {
            Name = firstname + " " + lastname;
            if (!string.IsNullOrEmpty(position)) {
                Name = Name + ", " + position;
            }
            CertificateCode = certificateCode;
        }

    }
}
