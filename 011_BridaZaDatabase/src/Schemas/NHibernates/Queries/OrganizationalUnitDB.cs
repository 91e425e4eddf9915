/*
 * Reads and writes the organizational unit through an NHibernate session, converting between the
 * entity and its transfer data; an update loads or creates the entity, saves it, then rereads
 * through the read path.
 */
using BridaZa.Database.Schemas.Entities.OrganizationalUnits;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Database.Schemas.Transfers.OrganizationalUnits;
using NHibernate;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
    // Inside the namespace, so that the entity wins over the namespace BridaZa.OrganizationalUnit.
    using BridaZa.Database.Schemas.Entities.OrganizationalUnits;

    public class OrganizationalUnitDB
    {
        internal OrganizationalUnitData GetOrganizationUnit(ISession session)
        {
            // Takes the first unit the query returns, with no filter by Id.
            return TransferData<OrganizationalUnit>
                .CreateData<OrganizationalUnitData, OrganizationalUnit>(session.Query<OrganizationalUnit>().FirstOrDefault());
        }
        public OrganizationalUnitData UpdateOrganizationalUnit(ISession session, OrganizationalUnitData oud)
        {
            OrganizationalUnit e = null;
            e = session.Query<OrganizationalUnit>().FirstOrDefault(x => x.Id == oud.Id);
            // No row with oud.Id means a new entity is created and inserted.
            if (e == null)
            {
                e = new OrganizationalUnit();
            }

            OrganizationalUnit oue = oud.ToEntity(e);

            session.SaveOrUpdate(oue);
            // Flushing writes the change before the reread below.
            session.Flush();

            return GetOrganizationUnit(session);
              
        }




    }
}
