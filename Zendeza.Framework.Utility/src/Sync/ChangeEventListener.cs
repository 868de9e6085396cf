/*
 * Callback contract receiving an entity event: two identifiers and the entity type.
 */
using System;

namespace Zendeza.Framework.Utility.Sync
{
    public interface ChangeEventListener
    {
        void EntityEvent(Object Id, Object identifier, System.Type entityType);
    }
}
