using Common.Logging;
using Zendeza.Data.Common;
using Zendeza.Data.ExternalMontage5.Serializers;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;

namespace Zendeza.Data.ExternalMontage5
{
	/// <summary>
	/// Contesto che si occupa di deserializzare in Montage il file dei montaggi esterni
	/// </summary>
	public sealed class ExternalMontageContext5 : IExternalMontageContext
	{
		#region Constants
		private const string currentVersion = "1.00";
		#endregion Constants

		#region Fields

		private static readonly ILog log = LogManager.GetLogger("filelogger");

		private List<Montage> montages;

		private string filePath;

		private ExternalMontageHeader externalMontageHeader;
		#endregion Fields

		#region Ctors
		public ExternalMontageContext5(string filePath)
		{
			this.filePath = filePath;
			if (!File.Exists(filePath))
			{
				log.ErrorFormat("ExternalMontageContext5->System montage file '{0}' doesn't exist!", filePath);
				throw new InvalidDataException("System montage file doesn't exist");
			}

			if (!XmlHelper.IsValidXml(filePath))
			{
				log.ErrorFormat("ExternalMontageContext5->System montage file '{0}' has invalid format!", filePath);
				throw new InvalidDataException("System montage file has invalid format");
			}
		}

		#endregion Ctors

		public List<Montage> Montages
		{
			get
			{
				if (montages == null)
					XmlSerializer.Deserialize(filePath, out externalMontageHeader, out montages);
				return montages;
			}
			set
			{
				if (montages != value)
					montages = value;
			}
		}

		/// <summary>
		/// Saves the montages to the external montage file.
		/// </summary>
		/// <returns>false if the file could not be written, otherwise true</returns>
		public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
		{
			if (!SerializerBase<Montage>.PrepareEntitiesToSerialize(montages))
			{
				//there are no changes saved
				return true;
			}

			try
			{
				XmlSerializer.Serialize(externalMontageHeader, montages, filePath);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("error while saving montage setup file \"{0}\"", ex.ToString());
				File.Copy(Path.ChangeExtension(filePath, "bak"), filePath, true);
				return false;
			}

			SerializerBase<Montage>.PrepareEntitiesAfterSerialization(montages);

			return true;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Reloads the specified montage with the version existent in the external montage file.
		/// </summary>
		/// <param name="montageID">montage to be reloaded.</param>
		public void ReloadMontage(Guid montageID)
		{
			if (montages == null)
				return;
			List<Montage> copyMontages = null;
			ExternalMontageHeader copyHeader = null;
			XmlSerializer.Deserialize(this.filePath, out copyHeader, out copyMontages);
			var updatedMontage = copyMontages.Find(m => m.ID == montageID);
			var localMontage = montages.Find(m => m.ID == montageID);
			if (updatedMontage == null || localMontage == null)
				return;
			montages[montages.IndexOf(localMontage)] = updatedMontage;
			updatedMontage.EntityStatus = EntityStatus.Unchanged;
		}
	}


}
