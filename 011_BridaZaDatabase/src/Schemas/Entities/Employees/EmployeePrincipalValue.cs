/*
 * Holds one nullable Value flag and one nullable Default flag per role and functionality number in
 * UserPrincipalValue, identified by that pair instead of a surrogate id, with Equals and
 * GetHashCode built on the same pair.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeePrincipalValue
    {
        public virtual EmployeePrincipalRole Role { get; set; }
        public virtual int Functionality { get; set; }
        public virtual bool? Value { get; set; }
        public virtual bool? Default { get; set; }
        public override bool Equals(object obj)
        {
            var other = obj as EmployeePrincipalValue;

            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // EmployeePrincipalRole has no Equals override, so two values match only when they
            // hold the same role instance and the same functionality.
            return Equals(this.Role, other.Role)
                   && this.Functionality == other.Functionality;
        }

        public override int GetHashCode()
        {
            // Role must be set before hashing. Example: type hash h, role hash r and Functionality
            // 4 give ((h*31) ^ r)*31 + 4, wrapping on overflow in an unchecked context.
            return (this.GetType().GetHashCode() * 31 ^ this.Role.GetHashCode()) * 31 + this.Functionality;
        }

        public EmployeePrincipalValue() { }

        internal class EmployeePrincipalValueMap : ClassMap<EmployeePrincipalValue>
        {
            public EmployeePrincipalValueMap()
            {
                this.CompositeId()
                    .KeyReference(x => x.Role, "Ref_IdRole")
                    .KeyProperty(x => x.Functionality, "Functionality");

                // Square brackets quote these column names, which are SQL keywords.
                this.Map(x => x.Value).Column("[Value]");
                this.Map(x => x.Default).Column("[Default]");
                this.Table("UserPrincipalValue");
            }
        }
    }
}
