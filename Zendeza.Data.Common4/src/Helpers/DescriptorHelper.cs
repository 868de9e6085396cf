using System.IO;
using Common.Logging;
using Zendeza.Data.Common4.Structures;

namespace Zendeza.Data.Common4.Helpers
{
    public static class DescriptorHelper
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// A descriptor is valid when its name is the expected one and its area has an offset.
        /// </summary>
        public static bool Validate(Descriptor4 descriptor4, string name, bool logError = false, bool throwIfInvalid = false)
        {
            if (descriptor4.Name.Trim() == name && descriptor4.Offset > 0)
                return true;

            string message = string.Format("invalid descriptor \"{0}\": found \"{1}\" at offset {2}", name, descriptor4.Name, descriptor4.Offset);
            if (logError)
                log.Error(message);
            if (throwIfInvalid)
                throw new InvalidDataException(message);
            return false;
        }
    }
}
