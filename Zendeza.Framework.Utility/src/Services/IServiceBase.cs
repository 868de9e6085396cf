/*
 * Declares the registration contract that ServiceBase implements; Get casts each newly built
 * instance to it and calls its generic Register overloads.
 */
namespace Zendeza.Framework.Utility.Services
{
    public interface IServiceBase
    {
        /// <summary>
        /// Register the service instance in the IocServiceContainer.
        /// </summary>
        /// <remarks>
        /// See <see cref="IocServiceContainer"/> for more details.
        /// </remarks>
        void Register();

        /// <summary>
        /// Register the service instance in the IocServiceContainer
        /// </summary>
        /// <typeparam name="T">Type to use as the key in registration</typeparam>
        /// <see cref="IocServiceContainer"/>
        void Register<T>()
            where T: class;

        /// <summary>
        /// Registers under both type T and a numeric id.
        /// </summary>
        void Register<T>(int serviceId)
            where T : class;
    }
}
