/*
 * Abstract entity base holding Id, Name and Status as virtual properties. It carries no NHibernate
 * mapping of its own.
 */
namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public abstract class DictionaryPrimitive : IEntityId
    {
        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual int Status { get; set; }

        #endregion
    }
}
