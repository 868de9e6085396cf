/*
 * Gives services a shared lifecycle: registration in IocServiceContainer under a type key,
 * optionally with a numeric id, followed by initialization, start, stop, unregistration and
 * disposal. Each Register overload runs Initialize before adding the instance and records the key
 * type, so Unregister can remove the same entry later. Start and Stop do nothing until Initialize
 * has run, and they hand the real work to the overridable InternalStart and InternalStop. The
 * static Get helpers return a service that is already registered, or else build one and register
 * it. Registering by runtime type uses reflection, with a private binder, to find the container's
 * generic methods.
 */
using System;
using System.Reflection;
using Common.Logging;

namespace Zendeza.Framework.Utility.Services
{
    /// <summary>
    /// Base class implementing common code for all services of the framework
    /// </summary>
    public class ServiceBase : IDisposable, IServiceBase
    {
        /// <summary>
        /// Shared by every service and named after ServiceBase, so registry, construction and
        /// lifecycle messages from all subclasses appear under one logger name.
        /// </summary>
        static private ILog _serviceBaselogger = LogManager.GetLogger(typeof(ServiceBase).FullName);
        /// <summary>
        /// Binder used only for the GetMethod lookups in Register and Unregister; only SelectMethod
        /// does work, and the other overrides log an error and throw if reflection ever calls them.
        /// </summary>
        private class InternalHackBinder : Binder
        {
            /// <summary>
            /// One stateless instance serves every lookup.
            /// </summary>
            private static InternalHackBinder _singleton= new InternalHackBinder();
            private InternalHackBinder()
                : base()
            {
            }
            static public InternalHackBinder Instance
            {
                get
                {
                    return _singleton;
                }
            }

            public override FieldInfo BindToField(BindingFlags bindingAttr, FieldInfo[] match, object value, System.Globalization.CultureInfo culture)
            {
                _serviceBaselogger.Error("InternalHackHandler.BindToField invoked");
                throw new NotImplementedException();
            }

            public override MethodBase BindToMethod(BindingFlags bindingAttr, MethodBase[] match, ref object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] names, out object state)
            {
                _serviceBaselogger.Error("InternalHackHandler.BindToMethod invoked");
                throw new NotImplementedException();
            }

            public override object ChangeType(object value, Type type, System.Globalization.CultureInfo culture)
            {
                _serviceBaselogger.Error("InternalHackHandler.ChangeType invoked");
                throw new NotImplementedException();
            }

            public override void ReorderArgumentArray(ref object[] args, object state)
            {
                _serviceBaselogger.Error("InternalHackHandler.ReorderArgumentArray invoked");
                throw new NotImplementedException();
            }

            // This must be implemented, we only accept 
            // the search if one and only one match is found
            public override MethodBase SelectMethod(BindingFlags bindingAttr, MethodBase[] match, Type[] types, ParameterModifier[] modifiers)
            {
                // The lone candidate is accepted without comparing its parameter types, which lets
                // a generic method whose parameter is T be found with typeof(object); with more
                // candidates it returns null, and Register and Unregister check for a null result,
                // log and return.
                if (match.Length == 1)
                {
                    return match[0];
                }
                else
                {
                    _serviceBaselogger.Error("InternalHackHandler.Selectmethod with more than two candidates invoked");
                    return null;
                }
            }

            public override PropertyInfo SelectProperty(BindingFlags bindingAttr, PropertyInfo[] match, Type returnType, Type[] indexes, ParameterModifier[] modifiers)
            {
                _serviceBaselogger.Error("InternalHackHandler.SelectProperty invoked");
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Set before Initialize runs and cleared before the container entry is removed, so the
        /// Register overloads add the instance at most once until Unregister runs.
        /// </summary>
        private bool _isRegistered = false;
        /// <summary>
        /// Key type used at registration, either T or the runtime type; Unregister closes
        /// UnregisterService over it so the same key is removed, e.g. Register&lt;IFoo&gt;() is
        /// later undone by UnregisterService&lt;IFoo&gt;().
        /// </summary>
        private Type _registeredAsType;

        /// <summary>
        /// Protect variable to indicate if the class is started
        /// </summary>
        protected bool Started = false;
        /// <summary>
        /// Protect variable to indicate if the class is initialized
        /// </summary>
        protected bool Initialized = false;
        /// <summary>
        /// Support filed for thread locking that protect multithreading sensitive code at service status level
        /// </summary>
        private object statusOperations = new object();

        /// <summary>
        /// Per-instance logger, named in the constructor after the runtime subclass, for the
        /// subclasses' own messages.
        /// </summary>
        protected ILog log;

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceBase()
            : base()
        {
            log = LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Starts the service
        /// </summary>
        /// <returns>true if the service actually starts.</returns>
        public virtual bool Start()
        {
            // In this class Initialize is only called from the Register overloads, so an instance
            // that was never registered, or was terminated, cannot start and gets false.
            if (!Initialized)
                return false;

            if (!Started)
            {
                lock (statusOperations)
                {
                    // InternalStart runs only when the service is not already started and its
                    // result becomes the state, so a second Start returns true without running it
                    // again, and a false result leaves the service stopped.
                    Started = Started || InternalStart();
                }
            }
            return Started;
        }

        /// <summary>
        /// Actual code that starts the service
        /// </summary>
        /// <returns>True if the service successfully started, false otherwise</returns>
        protected virtual bool InternalStart()
        {
            return true;
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        /// <returns>true if the service actually stops.</returns>
        public virtual bool Stop()
        {
            if (!Initialized)
                return false;

            if (Started)
            {
                lock (statusOperations)
                {
                    // A false from InternalStop keeps Started true, so Stop returns false and a
                    // later Stop tries again.
                    Started = Started && !InternalStop();
                }
            }

            return !Started;
        }

        /// <summary>
        /// Actual code that stops the service
        /// </summary>
        /// <returns>True if the service successfully stopped, false otherwise</returns>
        protected virtual bool InternalStop()
        {
            return true;
        }

        /// <summary>
        /// Returns the instance the container holds for key T, or null when HasService reports
        /// none.
        /// </summary>
        static protected T GetRegisteredSingleton<T>() where T : class
        {
            if (IocServiceContainer.HasService<T>())
            {
                return IocServiceContainer.GetService<T>();
            }
            return null;
        }

        /// <summary>
        /// Same lookup, limited to the given service id.
        /// </summary>
        static protected T GetRegisteredSingleton<T>(int serviceId) where T : class
        {
            if (IocServiceContainer.HasService<T>(serviceId))
            {
                return IocServiceContainer.GetService<T>(serviceId);
            }
            return null;
        }

        static protected T Get<T>() where T : class
        {
            return Get<T>(typeof(T));
        }

        static protected T Get<T>(int serviceId) where T : class
        {
            return Get<T>(typeof(T), serviceId);
        }

        static protected T Get<T>(Type ofType) where T : class
        {
            return Get<T>(ofType, null);
        }

        /// <summary>
        /// Resolution order: the registered instance comes first; otherwise ofType is built with
        /// its parameterless constructor and registered under T, plus serviceId if one is given.
        /// ofType lets the key differ from the concrete class: Get&lt;IFoo&gt;(typeof(FooService))
        /// looks up IFoo, builds a FooService and registers it as IFoo.
        /// </summary>
        static protected T Get<T>(Type ofType, int? serviceId) where T : class
        {
            var result = serviceId == null ? GetRegisteredSingleton<T>() : GetRegisteredSingleton<T>(serviceId.Value);

            if (result != null)
            {
                return result;
            }

            try
            {
                // If construction or the cast to T throws, the catch logs it and result stays
                // null; if the IServiceBase cast or registration throws afterwards, the
                // constructed instance is still returned, unregistered.
                result = (T) Activator.CreateInstance(ofType);
                _serviceBaselogger.Debug("Service " + typeof(T).FullName + " constructed by ServiceBase." + (serviceId == null ? "" : "with serviceId=" + serviceId));

                var tmp = (IServiceBase)result;

                if (serviceId == null)
                {
                    tmp.Register<T>();
                }
                else
                {
                    tmp.Register<T>(serviceId.Value);
                }
            }
            catch(Exception ex)
            {
                _serviceBaselogger.Error("Service " + typeof(T).FullName + (serviceId == null ? "" : " with serviceId=" + serviceId) + " cannot be constructed.", ex);
            }

            return result;
        }

        /// <summary>
        /// Register the service instance in the IocServiceContainer.
        /// </summary>
        /// <remarks>
        /// See <see cref="IocServiceContainer"/> for more details.
        /// </remarks>
        virtual public void Register()
        {
            if (!_isRegistered)
            {
                // It's going to get registered right now so this flag need to be set here. 
                // this way initialization can take advantage of it.
                _isRegistered = true;
                // Initialize runs before the instance is added, so the service is already
                // initialized when the container receives it.
                Initialize();

                // Reflection is needed because the key is the runtime type, which cannot be
                // written as a type argument here; the one-element type array asks for a
                // single-parameter overload and the binder accepts the lone candidate.
                MethodInfo mi = typeof(IocServiceContainer).GetMethod("RegisterService", BindingFlags.Static | BindingFlags.Public, InternalHackBinder.Instance, new Type[] { typeof(object) }, null);
                if (mi == null)
                {
                    _serviceBaselogger.Error("Something bad happened. The IocServiceContainer does not have anymore the RegisterService<T>.");
                    return;
                }

                // Closing over GetType() registers a FooService under FooService itself, not under
                // any interface it implements.
                MethodInfo generic = mi.MakeGenericMethod(GetType());
                generic.Invoke(null, new object[] { this });
                _registeredAsType = this.GetType();
                _serviceBaselogger.Debug("Service " + this.GetType().FullName + " registered in the global service registry and initialized.");
            }
        }

        /// <summary>
        /// Register the service instance in the IocServiceContainer
        /// </summary>
        /// <typeparam name="T">Type to use as the key in registration</typeparam>
        /// <see cref="IocServiceContainer"/>
        public virtual void Register<T>() where T : class
        {
            if (!_isRegistered)
            {
                // It's going to get registered right now so this flag need to be set here. 
                // this way initialization can take advantage of it.
                _isRegistered = true;

                Initialize();
                // this as T gives null when the instance is not a T, and that null is what gets
                // passed to the container.
                IocServiceContainer.RegisterService<T>(this as T);
                _registeredAsType = typeof(T);
            }
        }

        public virtual void Register<T>(int serviceId) where T : class
        {
            if (!_isRegistered)
            {
                // It's going to get registered right now so this flag need to be set here. 
                // this way initialization can take advantage of it.
                _isRegistered = true;

                Initialize();
                var tmp = this as T;
                // Same as Register<T>(), but keyed by both T and serviceId.
                IocServiceContainer.RegisterService<T>(serviceId, tmp);
                _registeredAsType = typeof(T);
            }
        }

        /// <summary>
        /// Un register the service instance in the IocServiceContainer
        /// </summary>
        /// <see cref="IocServiceContainer"/>
        virtual public void Unregister()
        {
            if (_isRegistered)
            {
                // A running service is stopped before it is removed from the registry.
                if (Started)
                {
                    Stop();
                    _serviceBaselogger.Debug("Service " + this.GetType().FullName + " stopped.");
                }
                // It's going to get unregister right now so this flag need to be reset here. 
                // this way termination can take advantage of it.
                _isRegistered = false;

                // An empty type array asks for the parameterless UnregisterService overload, which
                // is then closed over the key recorded at registration.
                MethodInfo mi= typeof(IocServiceContainer).GetMethod("UnregisterService", BindingFlags.Static | BindingFlags.Public, InternalHackBinder.Instance, new Type[0], null);
                if (mi == null)
                {
                    _serviceBaselogger.Error("Something bad happened. The IocServiceContainer does not have anymore the UnregisterService<T>.");
                    return;
                }

                MethodInfo generic = mi.MakeGenericMethod(_registeredAsType);
                generic.Invoke(null, null);

                // Terminate runs after the container call; when called from Dispose, Initialized
                // is already false, so this branch is skipped and Terminate does not run twice.
                if (Initialized)
                {
                    Terminate();
                }

                _registeredAsType = null;
                _serviceBaselogger.Debug("Service " + this.GetType().FullName + " unregistered from the global service registry and deinitialized.");

            }
        }

        /// <summary>
        /// Code to initialize the service (da-singletonise code)
        /// </summary>
        /// <returns>true if already initialized</returns>
        virtual protected bool Initialize()
        {
            // Returns the flag, which is always true after this line; overrides can do their setup
            // here but must leave Initialized set, because Start and Stop check it.
            Initialized = true;
            return Initialized;
        }

        virtual protected void Terminate()
        {
            // Clearing the flag makes later Start and Stop calls return false until Register
            // initializes the service again.
            Initialized = false;
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // Order matters: stop, terminate, then unregister; because Initialized is already
            // false, and Started is false after a successful stop, the later Unregister only
            // removes the container entry without stopping or terminating again.
            if (Initialized)
            {
                if (Started)
                {
                    Stop();
                    _serviceBaselogger.Debug("Service " + this.GetType().FullName + " stopped.");
                }

                Terminate();
                _serviceBaselogger.Debug("Service " + this.GetType().FullName + " de-initialized in Dispose.");
            }

            if (_isRegistered)
            {
                Unregister();
            }

            GC.SuppressFinalize(this);
        }
    }
}
