/*
 * Holds the header that identifies an analyser file: a descriptor, a unique Guid, a UTC creation
 * time and a format version. Create rebuilds a header from stored values. CreateNew stamps a fresh
 * one with a new Guid, the current time and the current version. IsValidFormat accepts only that
 * version.
 */
using System;

namespace Zendeza.Data.Analyser.Data
{
	internal class AnalyserFileHeader
	{
		const byte currentVersion = 1;
		public bool IsValidFormat { get {return version == currentVersion;} }

		public string analyserFileDescriptor;
		public Guid analyserFileGuid { get; set; }
		public DateTime creationDateUtc { get; set; }
		public byte version { get; set; }

		/// <summary>
		/// Nothing is checked here, so a header with any version is kept as given and can be tested
		/// later through IsValidFormat.
		/// </summary>
		public static AnalyserFileHeader Create(string analyserFileDescriptor, Guid analyserFileGuid, DateTime creationDateUtc, byte version)
		{
			return new AnalyserFileHeader
			{
				analyserFileDescriptor = analyserFileDescriptor,
				analyserFileGuid = analyserFileGuid,
				version = version,
				creationDateUtc = creationDateUtc
			};
		}
		public static AnalyserFileHeader CreateNew(string analyserFileDescriptor)
		{
			return new AnalyserFileHeader
			{
				analyserFileDescriptor = analyserFileDescriptor,
				analyserFileGuid = Guid.NewGuid(),
				creationDateUtc = DateTime.UtcNow,
				version = currentVersion
			};
		}
	}
}
