/*
 * Builds a semicolon-terminated argument string from a plugin description. Only the event-file
 * flag adds a token, so a plugin without that flag yields an empty string.
 */
using Zendeza.ExternalCalculation.Common.Dto;
using System.Text;

namespace Zendeza.ExternalCalculation.Common.Helpers
{
    public class ArgumentCreator
    {
        public static string CreateFromPluginDto(PluginDto plugin)
        {
            StringBuilder argumentBuilder = new StringBuilder();

            if (plugin.NeedExchangeEventFilePath)
            {
                argumentBuilder.Append("sourceTrc;");
            }

            return argumentBuilder.ToString();
        }
    }
}
