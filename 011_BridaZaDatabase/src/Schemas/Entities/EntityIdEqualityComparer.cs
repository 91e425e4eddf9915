/*
 * Two entities are equal when their Id values match, so collections can drop duplicates by
 * database key; two nulls also compare as equal.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BridaZa.Database.Schemas.Entities
{
    public class EntityIdEqualityComparer : IEqualityComparer<IEntityId>
    {
		public static readonly IEqualityComparer<IEntityId> Default = new EntityIdEqualityComparer();

		public bool Equals(IEntityId x, IEntityId y)
			=> x?.Id == y?.Id;

		public int GetHashCode([DisallowNull] IEntityId obj)
			=> obj.Id;
    }
}
