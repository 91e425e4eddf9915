/*
 * Moves contact data between the Contact entity and an editable transfer object whose properties
 * are all strings. FillToTransfer copies entity fields into the properties, mapping FieldOne to
 * OneName and FieldTwo to TwoName. ToEntity writes the properties back into a given or new
 * Contact. InitializeValidationRule attaches rules for PESEL and e-mail only.
 */
using DalbeBex.MVVM.Validator;
using BridaZa.Database.Schemas.Entities.Contacts;

namespace BridaZa.Database.Schemas.Transfers.Contacts
{
    /// <summary>
    /// Contact transfer
    /// </summary>
    public class ContactData : ValidationTransferData<Contact>
    {
        #region Backups
        /// <summary>
        /// Backing fields for the properties below; setters write them through SetProperty.
        /// </summary>
        private string phone;
        private string email;
        private string oneName;
        private string twoName;
        private string country;
        private string province;
        private string county;
        private string parish;
        private string address;
        private string homeNumber;
        private string city;
        private string zipCode;
        private string pesel;
        #endregion

        #region Properties
        public string OneName { get => oneName; set => this.SetProperty(ref oneName, value); }
        public string TwoName { get => twoName; set => this.SetProperty(ref twoName, value); }
        public string Address { get => address; set => this.SetProperty(ref address, value); }
        public string Phone { get => phone; set => this.SetProperty(ref phone, value); }
        public string Email { get => email; set => this.SetProperty(ref email, value); }
        public string City { get => city; set => this.SetProperty(ref city, value); }
        public string ZipCode { get => zipCode; set => this.SetProperty(ref zipCode, value); }
        public string PESEL { get => pesel; set => this.SetProperty(ref pesel, value); }
        public string Country { get => country; set => this.SetProperty(ref country, value); }
        public string Province { get => province; set => this.SetProperty(ref province, value); }
        public string County { get => county; set => this.SetProperty(ref county, value); }
        public string Parish { get => parish; set => this.SetProperty(ref parish, value); }
        public string HomeNumber { get => homeNumber; set => this.SetProperty(ref homeNumber, value); }
        #endregion

        /// <inheritdoc />
        public override void InitializeValidationRule(string connectionString = null)
        {
            // The lambdas name the properties the validator checks; the other fields get no rules
            // here.
            Validator.AddRulePESEL(() => PESEL);
            Validator.AddRuleCorrectEmail(() => Email);
        }

        /// <inheritdoc />
        protected internal override void FillToTransfer(Contact source, params object[] param)
        {
            // Assignments go through the property setters rather than the backing fields, so each
            // copied value passes through SetProperty.
            Id = source.Id;
            OneName = source.FieldOne;
            TwoName = source.FieldTwo;
            Address = source.Address;
            Phone = source.Phone;
            Email = source.Email;
            City = source.City;
            ZipCode = source.ZipCode;
            PESEL = source.PESEL;
            Country = source.Country;
            Province = source.Province;
            County = source.County;
            Parish = source.Parish;
            HomeNumber = source.HomeNumber;
        }

        /// <inheritdoc />
        protected internal override Contact ToEntity(Contact contact, params object[] parameters)
        {
            // With a null argument a fresh Contact is created; otherwise the passed instance is
            // changed in place and returned.
            if (contact == null)
                contact = new Contact();
            // default(int) is 0, so Id 0 or above is copied, while Id -1 leaves the entity's
            // existing Id.
            if (Id >= default(int))
                contact.Id = Id;
            contact.FieldOne = OneName;
            contact.FieldTwo = TwoName;
            contact.Address = Address;
            contact.Phone = Phone;
            contact.Email = Email;
            contact.City = City;
            contact.ZipCode = ZipCode;
            contact.PESEL = PESEL;
            contact.Country = Country;
            contact.Province = Province;
            contact.County = County;
            contact.Parish = Parish;
            // Reads the backing field rather than the HomeNumber property; both hold the same
            // value.
            contact.HomeNumber = homeNumber;
            return contact;
        }
    }
}
