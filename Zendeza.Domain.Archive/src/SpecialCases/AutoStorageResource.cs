/*
 * A Resource whose constructor sets its ID to the empty Guid; it adds no other members.
 */
using System;
using Zendeza.Domain.Core.Common.Types;
using Entities = Zendeza.Domain.Archive.Entities;

namespace Zendeza.Domain.Archive.SpecialCases
{
    public sealed class AutoStorageResource : Entities.Resource
    {
        public AutoStorageResource()
        {
            ID = Guid.Empty;
        }
    }
}
