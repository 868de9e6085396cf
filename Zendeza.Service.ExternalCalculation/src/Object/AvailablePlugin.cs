/*
 * Holds a plugin's info together with the path of its assembly file.
 */
using Zendeza.ExternalCalculation.Common;
using System;

namespace Zendeza.Service.ExternalCalculation.Object
{
    class AvailablePlugin
    {
        public IPluginInfo PluginInfo { get; set; }
        public string AssemblyPath { get; set; }
    }
}
