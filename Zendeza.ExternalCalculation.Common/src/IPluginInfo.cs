/*
 * Describes a plugin's identity: a Guid plus name, description, author and version strings.
 */
using System;

namespace Zendeza.ExternalCalculation.Common
{
    public interface IPluginInfo
    {
        Guid Guid { get; }
        string Name { get; }
        string Description { get; }
        string Author { get; }
        string Version { get; }
    }
}
