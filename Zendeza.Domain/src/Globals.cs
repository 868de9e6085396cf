using System;

namespace Zendeza.Domain
{
    public static class Globals
    {
        /// <summary>Inverting/not-inverting electrode IDs of an event that lies on all derivations (one shared instance: callers compare it by reference).</summary>
        public static readonly Tuple<long, long> DerivationAll = new Tuple<long, long>(-1, -1);
    }
}
