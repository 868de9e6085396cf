/*
 * Joins several analyser data contexts, one opened per input tuple, into a single context. The
 * constructor opens the files in list order, re-raises each file's FileCreated event as its own,
 * and then builds the protocol and data managers over itself. Protocols are loaded on first read
 * and cached until SaveChanges writes them back through the protocol manager and reloads them.
 * Data reads and writes take one lock and are handed to the data manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Analyser.MultiManagers;
using Zendeza.Data.Common;
using Zendeza.Domain;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;

namespace Zendeza.Data.Analyser.Data
{
	// This is a dataContext formed by two or more Analyser files
	public sealed class MultiAnalyserContext : IMultiAnalyserContext
	{
		/// <summary>
		/// Kept in the order of the input list. StartDate and EndDate read the first and last
		/// entry, so their values depend on that order.
		/// </summary>
		public List<IAnalyserDataContext> Contexts { get; }

		private MultiAnalyserProtocolManager multiAnalyserProtocolManager;
		private MultiDataManager multiDataManager;

		/// <summary>
		/// Stays null until AnalyserProtocols is first read or set.
		/// </summary>
		List<AnalyserProtocol> analyserProtocols = null;

		// This Constructor is used when many Analyser files should be opened for concatenation 
		public MultiAnalyserContext(List<Tuple<string, bool, DateTime, DateTime>> fileInformationList, FileOpenMode globalOpenMode)
		{
			Contexts = new List<IAnalyserDataContext>();
			foreach (var fileInformationTuple in fileInformationList)
			{
				string fileName = fileInformationTuple.Item1;
				// Item2 set to true forces a new temporary file for this entry; otherwise the
				// shared globalOpenMode applies.
				FileOpenMode openMode = fileInformationTuple.Item2 ? FileOpenMode.CreateNewTempFile : globalOpenMode;
				DateTime beginDate = fileInformationTuple.Item3;
				DateTime endDate = fileInformationTuple.Item4;

				AnalyserDataContext4 analyserDataContext;
				try
				{
					analyserDataContext = new AnalyserDataContext4(fileName, openMode, beginDate, endDate);
				}
				catch
				{
					// Disposes only the contexts already added, so files opened before the failing
					// one are closed before the exception is rethrown.
					Dispose();
					throw;
				}
				analyserDataContext.FileCreated += analyserDataContext_FileCreated;
				Contexts.Add(analyserDataContext);
			}

			// Built after the loop because both managers take this instance and work over the
			// finished Contexts list.
			multiAnalyserProtocolManager = new MultiAnalyserProtocolManager(this);
			multiDataManager = new MultiDataManager(this);
		}

		private void analyserDataContext_FileCreated(object sender, string e)
		{
			FileCreated?.Invoke(this, e);
		}

		//IMultiAnalyserContext
		public event EventHandler<string> FileCreated;

		public List<AnalyserProtocol> AnalyserProtocols
		{
			get
			{
				if (analyserProtocols == null)
				{
					analyserProtocols = multiAnalyserProtocolManager.GetAll();
				}
				return analyserProtocols;
			}

			set
			{
				// Replacing the cache means the getter returns this list and does not reload from
				// the files.
				if (analyserProtocols != value)
				{
					analyserProtocols = value;
				}

			}
		}

		public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
		{
			bool modified = false;
			var analyserDataContextsToSave = new List<IAnalyserDataContext>();

			bool analyserProtocolModified;
			// SetAll takes the cached list, which is still null if protocols were never read, and
			// adds to analyserDataContextsToSave each context that needs writing.
			analyserProtocolModified = multiAnalyserProtocolManager.SetAll(analyserProtocols, analyserDataContextsToSave);

			if (modified || analyserProtocolModified)
			{
				foreach (var analyserContext in analyserDataContextsToSave)
				{
					analyserContext.SaveChanges(true);
				}
			}

			//When saving, even if reload has no protocols in memory, all protocols in the files are updated
			if (analyserProtocolModified)
			{
				// Reloads from the files after saving, and marks every reloaded protocol Unchanged
				// so the next save starts from a clean state.
				analyserProtocols = multiAnalyserProtocolManager.GetAll();
				foreach (var analyserProtocol in analyserProtocols)
				{
					analyserProtocol.EntityStatus = EntityStatus.Unchanged;
				}
			}
			return true;
		}

		public void UpdateFilePath(string tempPath, string finalPath)
		{
			// Only the first context whose path equals tempPath is renamed; with no match nothing
			// changes.
			IAnalyserDataContext found = Contexts.FirstOrDefault(a => a.FilePath == tempPath);
			if (found != null)
			{
				found.FilePath = finalPath;
			}
		}

		public void Dispose()
		{
			foreach (IAnalyserDataContext analyserDataContext in Contexts)
			{
				analyserDataContext?.Dispose();
			}
		}

		//--------------------AnalyserDataManager------------
		public DateTime StartDate { get { return Contexts.First().StartDate; } }
		/// <summary>
		/// First and Last throw InvalidOperationException when Contexts is empty.
		/// </summary>
		public DateTime EndDate { get { return Contexts.Last().EndDate; } }
		/// <summary>
		/// Guards only the data manager calls below; the protocol members do not take this lock.
		/// </summary>
		readonly object syncRoot = new object();

		public List<AnalyserTrendData> GetAnalysedData(DateTime begin, TimeSpan duration)
		{
			lock (syncRoot)
			{
				return multiDataManager.GetAnalysedData(begin, duration);
			}
		}

		public void Append(DateTime currDateTime, List<AnalyserTrendData> t)
		{
			lock (syncRoot)
			{
				multiDataManager.Append(currDateTime, t);
			}
		}

		public void ResetAllData()
		{
			lock (syncRoot)
			{
				multiDataManager.ResetAllData();
			}
		}

		public DateTime GetAlreadyAnalysedTime()
		{
			lock (syncRoot)
			{
				return multiDataManager.GetAlreadyAnalysedTime();
			}
		}

		/// <summary>
		/// Builds a new list on each read, in the same order as Contexts.
		/// </summary>
		public List<string> FilePaths { get { return Contexts.Select(a => a.FilePath).ToList(); } }
    }
}
