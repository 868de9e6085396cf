/*
 * Represents one security function that belongs to a parent macro-function.
 */
namespace Zendeza.Domain.Archive.Entities.User
{
    using System;

    public class SecurityFunction : IEquatable<SecurityFunction>
    {
        public virtual SecurityMacroFunction ParentMacroFunction { get; set; }
        public Int64 ID { get; set; }
        public String Description { get; set; }

        #region IEquatable<SecurityFunction>

        /// <summary>
        /// Explicit implementation, reachable only through an IEquatable&lt;SecurityFunction&gt;
        /// reference; object.Equals is not overridden, so ordinary Equals calls compare references.
        /// It compares ID, Description and the parent's ID and Description, so ParentMacroFunction
        /// must be set on both sides.
        /// </summary>
        bool IEquatable<SecurityFunction>.Equals(SecurityFunction other)
        {
            return (this.ID == other.ID &&
                    this.Description == other.Description &&
                    this.ParentMacroFunction.ID == other.ParentMacroFunction.ID &&
                    this.ParentMacroFunction.Description == other.ParentMacroFunction.Description);
        }

        #endregion IEquatable<SecurityFunction>
    }
}
