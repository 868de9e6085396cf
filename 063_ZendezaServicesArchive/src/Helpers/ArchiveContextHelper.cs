using Common.Logging;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Exam = Zendeza.Domain.Archive.Entities.Exam;

namespace Zendeza.Services.Archive.Helpers
{
    static class ArchiveContextHelper
    {
        static private readonly ILog log = LogManager.GetCurrentClassLogger();
    }
}
