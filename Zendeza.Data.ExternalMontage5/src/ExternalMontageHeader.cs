using System;

namespace Zendeza.Data.ExternalMontage5
{

	internal class ExternalMontageHeader
	{
		#region AutoProperties
		/// <summary>
		/// The Guid of this external montage file  (cannot be null)
		/// </summary>
		public Guid fileGuid { get; private set; }
		/// <summary>
		/// The Version of Zendeza Compatibility.(cannot be null)
		/// </summary>
		public string version { get; private set; }
		#endregion AutoProperties
		#region Ctros
		private ExternalMontageHeader()
		{
			//Per disabilitare l'accesso diretto
		}


		public static ExternalMontageHeader Create(Guid eventFileGuid, string version)
		{
			return new ExternalMontageHeader() { fileGuid = eventFileGuid, version = version };
		}
		#endregion Ctros
	}
}
