/*
 * Transfer copy of an organizational unit's name and contact fields. FillToTransfer copies each
 * field from the entity, and ToEntity writes them back onto the entity that the base conversion
 * returns. Every field is copied as it is, null included, with no check.
 */
namespace BridaZa.Database.Schemas.Transfers.OrganizationalUnits
{
    using BridaZa.Database.Schemas.Entities.OrganizationalUnits;

    /// <summary>
    /// Organizational unit (the practice's own name and address) transfer.
    /// </summary>
    public class OrganizationalUnitData : TransferData<OrganizationalUnit>
    {
        private string name;
        private string address;
        private string city;
        private string postalCode;
        private string phone;
        private string email;
        private string place;

        public string Name { get => name; set => SetProperty(ref name, value); }
        public string Address { get => address; set => SetProperty(ref address, value); }
        public string City { get => city; set => SetProperty(ref city, value); }
        public string PostalCode { get => postalCode; set => SetProperty(ref postalCode, value); }
        public string Phone { get => phone; set => SetProperty(ref phone, value); }
        public string Email { get => email; set => SetProperty(ref email, value); }
        public string Place { get => place; set => SetProperty(ref place, value); }

        protected internal override OrganizationalUnit ToEntity(OrganizationalUnit entity, params object[] parameters)
        {
            // The base conversion runs first, so the fields set below override anything it set.
            entity = base.ToEntity(entity, parameters);
            // Only a positive id is written, so a copy with id 0 or below keeps the entity's
            // current id, while FillToTransfer copies the id back without a condition.
            if (Id > 0) entity.Id = Id;
            entity.Name = Name;
            entity.Address = Address;
            entity.City = City;
            entity.PostalCode = PostalCode;
            entity.Phone = Phone;
            entity.Email = Email;
            entity.Place = Place;
            return entity;
        }

        protected internal override void FillToTransfer(OrganizationalUnit source, params object[] param)
        {
            Id = source.Id;
            Name = source.Name;
            Address = source.Address;
            City = source.City;
            PostalCode = source.PostalCode;
            Phone = source.Phone;
            Email = source.Email;
            Place = source.Place;
        }
    }
}
