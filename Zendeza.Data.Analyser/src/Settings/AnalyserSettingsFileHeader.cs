/*
 * Holds the identity of an analyser settings file: a descriptor string, a Guid, a UTC creation
 * time and a format version. Create rebuilds a header from stored values exactly as given.
 * CreateNew starts a new file with a fresh Guid, the current UTC time and version 1.
 */
using Zendeza.Data.Analyser.Structures;
using System;
#region Usings

#endregion

namespace Zendeza.Data.Analyser.Settings
{
    internal class AnalyserSettingsFileHeader
    {
        #region Fields

        private const byte currentVersion = 1;
        public string analyserFileDescriptor;

        #endregion

        #region Properties
        public Guid analyserFileGuid { get; set; }
        public DateTime creationDateUtc { get; set; }
        public byte version { get; set; }

        #endregion

        #region Static Methods
        /// <summary>
        /// Copies the arguments as they are; the version is not checked against currentVersion.
        /// </summary>
        public static AnalyserSettingsFileHeader Create(string analyserFileDescriptor, Guid analyserFileGuid, DateTime creationDateUtc, byte version)
        {
            return new AnalyserSettingsFileHeader
            {
                analyserFileDescriptor = analyserFileDescriptor,
                analyserFileGuid = analyserFileGuid,
                version = version,
                creationDateUtc = creationDateUtc
            };
        }
        public static AnalyserSettingsFileHeader CreateNew(string analyserFileDescriptor)
        {
            return new AnalyserSettingsFileHeader
            {
                analyserFileDescriptor = analyserFileDescriptor,
                analyserFileGuid = Guid.NewGuid(),
                creationDateUtc = DateTime.UtcNow,
                version = currentVersion
            };
        }

        #endregion
    }
}
