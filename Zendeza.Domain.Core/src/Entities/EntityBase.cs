using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Domain.Core.Entities
{
    /// <summary>Base of every domain entity: carries the change-tracking status.</summary>
    public abstract class EntityBase
    {
        public EntityStatus EntityStatus { get; set; }
    }
}
