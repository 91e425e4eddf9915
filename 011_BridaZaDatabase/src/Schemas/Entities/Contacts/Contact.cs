/*
 * Defines the contact entity and its Fluent NHibernate mapping onto the contacts table. NHibernate
 * reads the nested ContactMap, which pairs each virtual property with a column through the lambda
 * passed to Map or Id.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Contacts
{
    public class Contact : IEntityId
    {

        #region Fields

        /// <summary>
        /// Assigned by the database on insert through the identity generator, so it stays 0 on a
        /// new contact until that contact is saved.
        /// </summary>
        public virtual int Id { get; set; }
        public virtual string FieldOne { get; set; }
        public virtual string FieldTwo { get; set; }
        public virtual string Address { get; set; }
        public virtual string Country { get; set; }
        public virtual string Province { get; set; }
        public virtual string County { get; set; }
        public virtual string Parish { get; set; }
        public virtual string HomeNumber { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Email { get; set; }
        public virtual string City { get; set; }
        public virtual string ZipCode { get; set; }
        public virtual string PESEL { get; set; }

        #endregion

        #region Additionals

        /// <summary>
        /// Several column names differ from the property names, so hand-written SQL must use the
        /// column side. For example, FieldOne is stored in name_one, FieldTwo in name_two and
        /// ZipCode in post_code.
        /// </summary>
        internal class ContactMap : ClassMap<Contact>
        {
            public ContactMap()
            {
                Table("contacts");
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.FieldOne, "name_one");
                Map(x => x.FieldTwo, "name_two");

                Map(x => x.Country, "country");
                Map(x => x.Province, "province");
                Map(x => x.County, "county");
                Map(x => x.Parish, "parish");
                Map(x => x.ZipCode, "post_code");
                Map(x => x.City, "city");
                Map(x => x.Address, "adress");
                Map(x => x.HomeNumber, "homenumber");

                Map(x => x.Phone, "phone");
                Map(x => x.Email, "email");

                Map(x => x.PESEL, "pesel");
            }
        }
        #endregion
    }
}
