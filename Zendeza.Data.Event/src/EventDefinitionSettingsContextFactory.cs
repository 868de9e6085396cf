/*
 * Returns a new EventDefinitionSettingsContext4 for the given path on each call, typed only as
 * IEventDefinitionSettingsContext.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Event4;

namespace Zendeza.Data.Event
{
    public class EventDefinitionSettingsContextFactory
    {
        public static IEventDefinitionSettingsContext GetEventDefinitionSettingsContext(string filePath)
        {
            var eventDefinitionContext = new EventDefinitionSettingsContext4(filePath);
            return eventDefinitionContext;
        }
    }
}
