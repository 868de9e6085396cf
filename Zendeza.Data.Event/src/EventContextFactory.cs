/*
 * Builds EventFileContext4 objects for a file path, opening each in Edit mode and passing
 * DateTime.MinValue and DateTime.MaxValue as the two date arguments.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Event4;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Types;
using System;
using System.IO;

namespace Zendeza.Data.Event
{
    public class EventContextFactory
    {
        public static IEventContext CreateNewEventContext(string filePath)
        {
            EventFileType typeCreate = EventFileType.Event4;

            switch (typeCreate)
            {
                case EventFileType.Bin:
                    throw new ArgumentException("Event File Unknown type");
                case EventFileType.Event4:
                    // A missing file is created empty first, so the constructor below opens an
                    // existing file; an existing file is left as it is.
                    if (!File.Exists(filePath))
                    {                       
                        EventFileContext4.CreateEmptyFile(filePath);
                    }      
                    return new EventFileContext4(filePath, FileOpenMode.Edit,DateTime.MinValue,DateTime.MaxValue);
                default:
                    throw new ArgumentException("Event File Type expected!");
            }
        }

        /// <summary>
        /// Unlike CreateNewEventContext, no empty file is created here, so the path goes straight
        /// to the constructor.
        /// </summary>
        public static EventFileContext4 GetEventFileContext4(string eventFilePath)
        {
            var eventContext = new EventFileContext4(eventFilePath,
                FileOpenMode.Edit,DateTime.MinValue,DateTime.MaxValue);

            return eventContext;
        }
    }
}
