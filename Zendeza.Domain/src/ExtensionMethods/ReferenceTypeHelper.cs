using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.ExtensionMethods
{
    public static class ReferenceTypeHelper
    {
        /// <summary>
        /// A new, unconnected montage line of the given reference type in the given group.
        /// </summary>
        public static MontageLine CreateNew(this ReferenceType referenceType, int groupIndex = 0)
        {
            return new MontageLine { ReferenceType = referenceType, GroupIndex = groupIndex };
        }
    }
}
