using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Zendeza.Framework.Utility
{
    public static class ResourceHelper
    {
        private const string resourcesExtension = ".resources";

        /// <summary>
        /// Resource manager of the string table an assembly carries (its Properties.Resources, or
        /// else its first embedded .resources).
        /// </summary>
        public static ResourceManager GetResourceManagerFromAssembly(Assembly assembly)
        {
            var names = assembly.GetManifestResourceNames().Where(n => n.EndsWith(resourcesExtension) && !n.EndsWith(".g" + resourcesExtension)).ToList();
            var name = names.FirstOrDefault(n => n.EndsWith(".Properties.Resources" + resourcesExtension))
                ?? names.FirstOrDefault(n => n.EndsWith("Resources" + resourcesExtension))
                ?? names.FirstOrDefault();
            if (name == null)
            {
                return null;
            }
            return new ResourceManager(name.Substring(0, name.Length - resourcesExtension.Length), assembly);
        }

        public static ResourceManager GetResourceManagerFromAssemblyName(string assemblyName)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                ?? Assembly.Load(assemblyName);
            return GetResourceManagerFromAssembly(assembly);
        }

        /// <summary>
        /// The string of key formatted with args; the key itself when the table lacks it.
        /// </summary>
        public static string GetFormattedString(ResourceManager resourceManager, string key, params object[] args)
        {
            var format = resourceManager?.GetString(key) ?? key;
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        /// <summary>
        /// Display text of an enum value, stored under "Str" + EnumTypeName + Value; the value name when absent.
        /// </summary>
        public static string GetEnumString(this ResourceManager resourceManager, string enumTypeName, string value)
        {
            return resourceManager?.GetString("Str" + enumTypeName + value) ?? value;
        }

        /// <summary>
        /// The neutral culture and every culture for which a satellite folder lies beside the program.
        /// </summary>
        public static IEnumerable<CultureInfo> GetInstalledLanguages()
        {
            var result = new List<CultureInfo> { CultureInfo.GetCultureInfo("en") };
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures | CultureTypes.SpecificCultures))
            {
                if (!string.IsNullOrEmpty(culture.Name) && !result.Contains(culture)
                    && Directory.Exists(Path.Combine(folder, culture.Name))
                    && Directory.EnumerateFiles(Path.Combine(folder, culture.Name), "*.resources.dll").Any())
                {
                    result.Add(culture);
                }
            }
            return result;
        }
    }
}
