/*
 * Describes an event file's identity and format: a GUID, a UTC creation time and a version string.
 * The constructor and setters are private, so the static factories are the only way to build one.
 * CreateNew stamps a fresh GUID, the current UTC time and the current version.
 * DuplicateWithNewVersion keeps the GUID and creation time but moves to the current version, and
 * the two Create overloads take values supplied by the caller.
 */
namespace Zendeza.Data.Event4
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1026:CodeMustNotContainSpaceAfterNewKeyword", Justification = "Bug of the analyzer.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated.")]
    internal class EventFileHeader
    {
        /// <summary>
        /// Also exposed through CurrentVersion, and used by CreateNew and DuplicateWithNewVersion.
        /// </summary>
        private const string currentVersion = "1.01";

        public static string CurrentVersion
        {
            get
            {
                return currentVersion;
            }
        }

        public Guid EventFileGuid { get; private set; }

        public DateTime CreationDateUtc { get; private set; }
        public string Version { get; private set; }

        private EventFileHeader()
        {
        }

        public static EventFileHeader Create(Guid eventFileGuid, DateTime creationDateUtc, string version)
        {
            return new EventFileHeader
            {
                EventFileGuid = eventFileGuid,
                Version = version,
                CreationDateUtc = creationDateUtc
            };
        }

        /// <summary>
        /// This overload leaves CreationDateUtc at default(DateTime).
        /// </summary>
        public static EventFileHeader Create(Guid eventFileGuid, string version)
        {
            return new EventFileHeader
            {
                EventFileGuid = eventFileGuid,
                Version = version
            };
        }

        public static EventFileHeader CreateNew()
        {
            return new EventFileHeader
            {
                EventFileGuid = Guid.NewGuid(),
                CreationDateUtc = DateTime.UtcNow,
                Version = currentVersion
            };
        }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public static EventFileHeader DuplicateWithNewVersion(EventFileHeader eventFileHeader)
        {
            return new EventFileHeader
            {
                EventFileGuid = eventFileHeader.EventFileGuid,
                CreationDateUtc = eventFileHeader.CreationDateUtc,
                Version = currentVersion
            };
        }
    }
}
