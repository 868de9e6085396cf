using System;
using System.Collections.Generic;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Process-wide registry of service instances, keyed by the type argument given at the call
    /// site and, optionally, by a numeric id (one EEG service per window).
    /// </summary>
    /// <remarks>
    /// ServiceBase finds RegisterService and UnregisterService by reflection: there must be
    /// exactly one public one-parameter RegisterService and one parameterless UnregisterService.
    /// </remarks>
    public static class IocServiceContainer
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        private static readonly Dictionary<Tuple<Type, int>, object> servicesById = new Dictionary<Tuple<Type, int>, object>();

        public static void RegisterService<T>(T instance) where T : class
        {
            lock (sync)
            {
                services[typeof(T)] = instance;
            }
        }

        public static void RegisterService<T>(int serviceId, T instance) where T : class
        {
            lock (sync)
            {
                servicesById[Tuple.Create(typeof(T), serviceId)] = instance;
            }
        }

        public static T GetService<T>() where T : class
        {
            lock (sync)
            {
                object result;
                return services.TryGetValue(typeof(T), out result) ? (T)result : null;
            }
        }

        public static T GetService<T>(int serviceId) where T : class
        {
            lock (sync)
            {
                object result;
                return servicesById.TryGetValue(Tuple.Create(typeof(T), serviceId), out result) ? (T)result : null;
            }
        }

        public static bool HasService<T>() where T : class
        {
            lock (sync)
            {
                return services.ContainsKey(typeof(T));
            }
        }

        public static bool HasService<T>(int serviceId) where T : class
        {
            lock (sync)
            {
                return servicesById.ContainsKey(Tuple.Create(typeof(T), serviceId));
            }
        }

        public static void UnregisterService<T>() where T : class
        {
            lock (sync)
            {
                services.Remove(typeof(T));
            }
        }

        public static void UnregisterService<T>(int serviceId) where T : class
        {
            lock (sync)
            {
                servicesById.Remove(Tuple.Create(typeof(T), serviceId));
            }
        }
    }
}
