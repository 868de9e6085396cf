/*
 * Transfers an exam's files between archive resources, or into storage archives, and keeps the
 * archive databases in step with the files on disk. The three exam-level methods share one path:
 * check arguments, pick the files that may be transferred, lock the exam in the source database,
 * copy the files one by one through CopyFileAsync with cumulative progress, then update records
 * and unlock. A move updates the source database first and then sends the source files to the
 * recycle bin. A copy stages files in a temporary folder and commits the destination database
 * inside a transaction, while archiving saves after each file. DeleteExamFileSystem serves as the
 * file rollback for all of them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.SpecialCases;
using Zendeza.Domain.Archive.Types;
using Zendeza.Framework.Utility;
using Zendeza.Services.Archive.Helpers;
using Zendeza.Framework.FileOperations;

namespace Zendeza.Services.Archive.Managers
{
	internal class TransferManager
	{
		/// <summary>
		/// Supplies the localized text for the lock and unlock error messages built in this class.
		/// </summary>
		private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

		/// <summary>
		/// Storage used in place of an AutoStorageResource for files whose IsReportAutostorage is
		/// true; see PrepareStorageForArchiving.
		/// </summary>
		public Resource reportAutoStorageResource;

		/// <summary>
		/// Storage used in place of an AutoStorageResource for every other file.
		/// </summary>
		public Resource dataAutoStorageResource;

		private object syncObject = new object();

		public TransferManager(Resource reportAutoStorageResource, Resource dataAutoStorageResource)
		{
			this.reportAutoStorageResource = reportAutoStorageResource;
			this.dataAutoStorageResource = dataAutoStorageResource;
		}

		/// <summary>
		/// Copies the exam's transferable files from sourceResource to destResource and then
		/// retargets the source database to the destination. The source files are removed only
		/// after that database change is saved. Returns false when no file can be transferred or
		/// when a copy is cancelled; in that case the files already copied are deleted from the
		/// destination. Copy exceptions also delete the copied files, unlock the exam and are
		/// rethrown.
		/// </summary>
		public async Task<bool> MoveExamAsync(Exam exam, Resource sourceResource, Resource destResource, ArchiveContext sourceContext, IProgress<Tuple<long, string>> progress, CancellationToken cancellationToken)
		{
			log.DebugFormat("TransferManager.MoveExamAsync Begin", new object[0]);
			if (exam == null)
			{
				throw new ArgumentNullException("exam");
			}
			if (exam.ExamFiles == null)
			{
				throw new ArgumentNullException("exam.ExamFiles");
			}
			if (sourceResource == null)
			{
				throw new ArgumentNullException("sourceResource");
			}
			if (destResource == null)
			{
				throw new ArgumentNullException("destResource");
			}
			if (sourceContext == null)
			{
				throw new ArgumentNullException("sourceContext");
			}
			// An empty selection returns false before any lock is taken, so there is nothing to
			// undo.
			var filesToMove = exam.GetFilesCanPerformTransfer(sourceResource);
			if (filesToMove.Count == 0)
			{
				return false;
			}
			// Passing false makes a database failure while locking look the same as an exam that
			// is already locked: both end in the localized "locked by background transfer" error.
			if (!this.LockExam(exam, sourceContext, false))
			{
				log.WarnFormat("TransferManager.MoveExamAsyncfailed: cannot copy exam \"{0}\" because it is locked by background transfer.", new object[]
				{
					exam.ToString()
				});
				throw new InvalidOperationException(ResourceHelper.GetFormattedString(this.resMgr, "ErrorLockedByBackgroundTransfer", new object[]
				{
					exam.ToString()
				}));
			}
			var copiedFiles = new List<ExamFile>();
			// Running byte total of the files finished so far; it is the base that per-file
			// progress is added to.
			long processed = 0L;
			foreach (ExamFile file in filesToMove)
			{
				string sourceFullPath = string.Empty;
				string destFullPath = string.Empty;
				try
				{
					sourceFullPath = file.GetUnconnectedFullPath(sourceResource);
					destFullPath = file.GetUnconnectedFullPath(destResource);
					// Reading the length here also fails early, inside the try, if the source file
					// is missing.
					long fileLenght = new FileInfo(sourceFullPath).Length;
					string currentFile = string.Format("{0} ({1:N0} bytes)", Path.GetFileName(sourceFullPath), fileLenght);
					IProgress<long> currentProgress = null;
					if (progress != null)
					{
						long processed1 = processed;
						currentProgress = new Progress<long>(delegate (long value)
						{
							progress.Report(new Tuple<long, string>(processed1 + value, currentFile));
						});
					}
					log.Trace("TransferManager.MoveExamAsync - CopyFileAsync Begin");
					bool result = await this.CopyFileAsync(sourceFullPath, destFullPath, currentProgress, cancellationToken);
					log.TraceFormat("TransferManager.MoveExamAsync - CopyFileAsync End [ok={0}]", new object[]
					{
						result
					});
					// The total grows even for a cancelled file, but that value is only used for
					// progress.
					processed += fileLenght;
					if (!result)
					{
						// A false result means the copy was cancelled; the partial file is already
						// removed by CopyFileAsync. The count check below then fails and triggers
						// the rollback.
						break;
					}
					copiedFiles.Add(file);
				}
				catch (Exception ex)
				{
					log.ErrorFormat("TransferManager.MoveExamAsync Copy failed from \"{0}\" to \"{1}\": {2}", new object[]
					{
						sourceFullPath,
						destFullPath,
						ex.Message
					});
					this.DeleteExamFileSystem(copiedFiles, destResource, false);
					this.UnlockExam(exam, sourceContext, false);
					throw;
				}
			}
			try
			{
				// The unlock is required here (raiseException true). If it cannot be saved, the
				// destination copies are removed before the error propagates.
				this.UnlockExam(exam, sourceContext, true);
			}
			catch
			{
				this.DeleteExamFileSystem(copiedFiles, destResource, false);
				throw;
			}
			// Database and source changes happen only when every selected file reached the
			// destination.
			if (copiedFiles.Count == filesToMove.Count)
			{
				log.DebugFormat("TransferManager.MoveExamAsync All files copied with success; make patient visible in destination resource", new object[0]);
				try
				{
					exam.Patient.SetVisibleInResource(destResource);
				}
				catch (Exception ex2)
				{
					log.ErrorFormat("TransferManager.MoveExamAsync failed SetVisibleInResource: {0}", new object[]
					{
						ex2.ToString()
					});
					throw;
				}
				log.DebugFormat("TransferManager.MoveExamAsync Updating Used_By", new object[0]);
				foreach (ExamFile item in filesToMove)
				{
					// Records the destination as the resource holding these files. The change is
					// only persisted by the SaveChanges below.
					item.UsedByResource = destResource.Description;
				}
				try
				{
					sourceContext.SaveChanges();
				}
				catch (Exception ex3)
				{
					log.ErrorFormat("TransferManager.MoveExamAsync Failed saving changes in source archive context: {0}", new object[]
					{
						ex3.ToString()
					});
					// When the database update fails, the source files stay untouched and only the
					// destination copies are removed.
					this.DeleteExamFileSystem(copiedFiles, destResource, false);
					throw;
				}
				log.DebugFormat("TransferManager.MoveExamAsync Deleting source files (to recycle bin)", new object[0]);
				// Runs last, after the source database already points at the destination. Source
				// files go to the recycle bin rather than being deleted outright.
				this.DeleteExamFileSystem(filesToMove, sourceResource, true);
				log.DebugFormat("TransferManager.MoveExamAsync Operation succeeded", new object[0]);
				return true;
			}
			log.DebugFormat("MoveExamAsync Operation failed or cancelled; performing rollback (deleting all files copied in destination resource)", new object[0]);
			this.DeleteExamFileSystem(copiedFiles, destResource, false);
			return false;
		}

		/// <summary>
		/// Copies an exam into destResource without changing the source. Returns true at once if an
		/// equal exam already exists in the destination database. Files are first copied into a
		/// temporary folder and then inserted into the destination database inside a transaction.
		/// They are moved into the resource before the commit. The temporary folder is removed and
		/// the source exam unlocked whatever the outcome.
		/// </summary>
		public async Task<bool> CopyExamAsync(Exam exam, Resource sourceResource, Resource destResource, ArchiveContext sourceContext, IProgress<Tuple<long, string>> progress, CancellationToken cancellationToken)
		{
			log.DebugFormat("TransferManager.CopyExamAsync Begin", new object[0]);
			if (exam == null)
			{
				throw new ArgumentNullException("exam");
			}
			if (exam.ExamFiles == null)
			{
				throw new ArgumentNullException("exam.ExamFiles");
			}
			if (sourceResource == null)
			{
				throw new ArgumentNullException("sourceResource");
			}
			if (destResource == null)
			{
				throw new ArgumentNullException("destResource");
			}
			log.TraceFormat("TransferManager.CopyExamAsync: transfer exam \"{0}\" from \"{1}\" to \"{2}\"", new object[]
			{
				exam,
				sourceResource.Description,
				destResource.Description
			});
			try
			{
				// Short-lived context used only for the duplicate check; the write later opens its
				// own context.
				using (ArchiveContext destContext = new ArchiveContext(destResource.ConnectionString))
				{
					if (exam.IsEqualInArchive(destContext))
					{
						log.Debug("TransferManager.CopyExamAsync: exam already present in destination resource. Operation was not performed");
						return true;
					}
				}
			}
			catch (InvalidOperationException ex)
			{
				log.ErrorFormat("TransferManager.CopyExamAsync - IsEqualInArchive error: {0}", new object[]
				{
					ex.ToString()
				});
				return false;
			}
			catch (Exception ex2)
			{
				log.ErrorFormat("TransferManager.CopyExamAsync failed: {0}", new object[]
				{
					ex2.ToString()
				});
				throw new InvalidOperationException("Unrecoverable error occurred during copy; see log file for details", ex2);
			}
			// Attaches the exam so that the lock and unlock saved through sourceContext update its
			// row.
			sourceContext.Exams.Attach(exam);
			var filesToCopy = exam.GetFilesCanPerformTransfer(sourceResource);
			if (!filesToCopy.Any<ExamFile>())
			{
				return false;
			}
			if (!this.LockExam(exam, sourceContext, false))
			{
				log.WarnFormat("TransferManager.CopyExamAsync failed: cannot copy exam \"{0}\" because it is locked by background transfer.", new object[]
				{
					exam.ToString()
				});
				throw new InvalidOperationException(ResourceHelper.GetFormattedString(this.resMgr, "ErrorLockedByBackgroundTransfer", new object[]
				{
					exam.ToString()
				}));
			}
			string tempResourceFolder = null;
			bool result2;
			try
			{
				// Staging folder inside the destination, derived from the source resource
				// description. It is deleted in the finally block even when the copy fails.
				tempResourceFolder = destResource.GetTempResourceFolder(sourceResource.Description);
				var copiedFiles = new List<ExamFile>();
				long processed = 0L;
				foreach (ExamFile file in filesToCopy)
				{
					string sourceFullPath = string.Empty;
					string destFullPath = string.Empty;
					try
					{
						sourceFullPath = file.GetUnconnectedFullPath(sourceResource);
						// Files are copied into the staging folder, not into the destination
						// resource itself.
						destFullPath = file.GetUnconnectedFullPath(tempResourceFolder);
						long fileLenght = new FileInfo(sourceFullPath).Length;
						string currentFile = string.Format("{0} ({1:N0} bytes)", Path.GetFileName(sourceFullPath), fileLenght);
						IProgress<long> currentProgress = null;
						if (progress != null)
						{
							long processed1 = processed;
							currentProgress = new Progress<long>(delegate (long value)
							{
								progress.Report(new Tuple<long, string>(processed1 + value, currentFile));
							});
						}
						log.Trace("TransferManager.CopyExamAsync - CopyFileAsync Begin");
						bool result = await this.CopyFileAsync(sourceFullPath, destFullPath, currentProgress, cancellationToken);
						log.TraceFormat("TransferManager.CopyExamAsync - CopyFileAsync End [ok={0}]", new object[]
						{
							result
						});
						processed += fileLenght;
						if (!result)
						{
							break;
						}
						copiedFiles.Add(file);
					}
					catch (Exception ex3)
					{
						log.ErrorFormat("TransferManager.CopyExamAsync Copy failed from \"{0}\" to \"{1}\": {2}", new object[]
						{
							sourceFullPath,
							destFullPath,
							ex3.Message
						});
						throw;
					}
				}
				// A cancelled copy leaves fewer copied files than selected. No database work is
				// done, and the partial staging content is removed by the finally block.
				if (copiedFiles.Count < filesToCopy.Count)
				{
					log.DebugFormat("TransferManager.CopyExamAsync Operation failed or cancelled; performing rollback (deleting all files copied in destination resource)", new object[0]);
					result2 = false;
				}
				else
				{
					using (ArchiveContext destContext = new ArchiveContext(destResource.ConnectionString))
					{
						using (DbContextTransaction dbContextTransaction = destContext.Database.BeginTransaction())
						{
							Exam examDest;
							try
							{
								// Inserts the destination exam and its files, with paths and
								// UsedByResource set for destResource, inside the open
								// transaction.
								examDest = this.CopyExamDbDataToDest(copiedFiles, destResource, destContext);
								if (examDest == null)
								{
									// Returning here disposes the transaction without committing
									// it.
									return false;
								}
								// Returns the destination file records whose staged files are to
								// be moved; the steps below resolve them against
								// tempResourceFolder.
								List<ExamFile> examFilesCopiedToDestination = ExamManager.ModifyExamFileSystem(copiedFiles, examDest, tempResourceFolder, false);
								if (examFilesCopiedToDestination == null)
								{
									return false;
								}
								foreach (ExamFile examFile in examFilesCopiedToDestination)
								{
									string sourceFullPath2 = examFile.GetUnconnectedFullPath(tempResourceFolder);
									examFile.GetUnconnectedFullPath(destResource);
									// Moves each staged file into its final place in destResource.
									// On the first failure, files already moved there are deleted
									// and the transaction is left uncommitted.
									if (!await this.MoveFileSystemToResource(examFile, sourceFullPath2, destResource, cancellationToken))
									{
										this.DeleteExamFileSystem(examFilesCopiedToDestination, destResource, false);
										return false;
									}
								}
							}
							catch (Exception ex4)
							{
								log.ErrorFormat("TransferManager.CopyExamAsync: Error in DB or file system transaction. Exception: {0}", new object[]
								{
									ex4.ToString()
								});
								// Any exception from the database insert or the file moves rolls
								// back the destination transaction. Staged files are cleared in
								// finally.
								dbContextTransaction.Rollback();
								result2 = false;
								return result2;
							}
							try
							{
								examDest.Patient.SetVisibleInResource(destResource);
								// The copied exam is stored unlocked in the destination, even
								// though the source exam is still locked at this point.
								examDest.BackgroundTransferUnlock();
								destContext.SaveChanges();
								dbContextTransaction.Commit();
							}
							catch (Exception ex5)
							{
								log.ErrorFormat("TransferManager.CopyExamAsync: Error in DB transaction. Exception: {0}", new object[]
								{
									ex5.ToString()
								});
								dbContextTransaction.Rollback();
								// Files were already moved into destResource, so a failed commit
								// must delete them from there as well.
								this.DeleteExamFileSystem(examDest.ExamFiles, destResource, false);
								return false;
							}
							result2 = true;
						}
					}
				}
			}
			finally
			{
				try
				{
					if (!string.IsNullOrWhiteSpace(tempResourceFolder))
					{
						// Recursive delete of the staging folder. A failure is only logged, so it
						// does not replace the method's result.
						Directory.Delete(tempResourceFolder, true);
					}
				}
				catch (Exception ex6)
				{
					log.ErrorFormat("TransferManager.CopyExamAsync failed final delete of temporary directory. Exception: {0}", new object[]
					{
						ex6.ToString()
					});
				}
				// Runs on every path after the lock was taken. Because raiseException is true, an
				// unlock failure is thrown from here.
				this.UnlockExam(exam, sourceContext, true);
			}
			return result2;
		}

		/// <returns>The storage to use; may be a new storage.</returns>
		public Storage PrepareStorageForArchiving(Resource storageResource, ArchiveContext archiveContext, StorageContext storageContext, ExamFile examFile)
		{
			// Resolves which Storage a file is archived into, initializing one when the storage
			// resource has none yet.
			log.DebugFormat("TransferManager.CheckStorageForArchiving Begin", new object[0]);
			if (storageResource is AutoStorageResource)
			{
				// An AutoStorageResource is a placeholder: the real storage is chosen per file
				// from the two auto-storage fields. The null check below therefore also catches an
				// unset auto-storage field.
				storageResource = (examFile.IsReportAutostorage ? this.reportAutoStorageResource : this.dataAutoStorageResource);
			}
			if (storageResource == null)
			{
				throw new ArgumentNullException("storageResource");
			}
			if (storageResource.ResourceType != ResourceDescriptionType.STO)
			{
				throw new ArgumentException("storageResource is not a storage resource");
			}
			Storage destStorage;
			if (storageResource.IsStorageInitialized())
			{
				// An initialized storage is found in StorageDictionary by the full path of its
				// settings file under the resource folder.
				string storageFilename = Path.Combine(storageResource.PathResource, Zendeza.Domain.Archive.SettingsFiles.StorageSystem98);
				destStorage = storageContext.StorageDictionary[storageFilename];
				log.DebugFormat("Storage resource '{0}' already initialized. Storage name: '{1}'", new object[]
				{
					storageResource.Description,
					destStorage.Name
				});
			}
			else
			{
				// A new storage is created in the archive context, pointed at the resource folder
				// and registered with storageContext. Later files then take the initialized
				// branch.
				destStorage = archiveContext.AddStorage();
				destStorage.PathStorage = storageResource.PathResource;
				storageContext.AddNewStorage(destStorage);
				log.DebugFormat("Storage resource '{0}' not initialized. Added new storage with name: '{1}'", new object[]
				{
					storageResource.Description,
					destStorage.Name
				});
			}
			return destStorage;
		}

		/// <summary>
		/// Copies each archivable file into a storage. With isMove, the local file is then deleted
		/// and its local reference cleared. Unlike the copy and move methods, the work is saved
		/// file by file, so files archived before a cancellation or exception stay archived. The
		/// method returns true when nothing needs archiving and false when a copy was cancelled.
		/// </summary>
		public async Task<bool> ArchiveExamAsync(bool isMove, Exam exam, Resource sourceResource, Resource destResource, ArchiveContext sourceContext, StorageContext storageContext, IProgress<Tuple<long, string>> progress, CancellationToken cancellationToken)
		{
			log.Debug("TransferManager.ArchiveExamAsync Begin");
			if (exam == null)
			{
				throw new ArgumentNullException("exam");
			}
			if (exam.ExamFiles == null)
			{
				throw new ArgumentNullException("exam.ExamFiles");
			}
			if (sourceResource == null)
			{
				throw new ArgumentNullException("sourceResource");
			}
			if (destResource == null)
			{
				throw new ArgumentNullException("destResource");
			}
			log.TraceFormat("TransferManager.ArchiveExamAsync: transfer exam \"{0}\" from \"{1}\" to storage \"{2}\"", new object[]
			{
				exam,
				sourceResource.Description,
				destResource.Description
			});
			sourceContext.Exams.Attach(exam);
			var filesToCopy = exam.GetFilesCanPerformArchiving(sourceResource);
			if (!filesToCopy.Any<ExamFile>())
			{
				// No archivable files counts as success here, unlike the false returned by
				// MoveExamAsync and CopyExamAsync.
				return true;
			}
			if (!this.LockExam(exam, sourceContext, false))
			{
				log.WarnFormat("TransferManager.ArchiveExamAsync failed: cannot copy exam \"{0}\" because it is locked by background transfer.", new object[]
				{
					exam.ToString()
				});
				throw new InvalidOperationException(ResourceHelper.GetFormattedString(this.resMgr, "ErrorLockedByBackgroundTransfer", new object[]
				{
					exam.ToString()
				}));
			}
			long processed = 0L;
			bool completed = true;
			foreach (ExamFile file in filesToCopy)
			{
				// The storage is resolved per file because an auto storage resource may route
				// report files and data files to different storages.
				Storage destStorage = this.PrepareStorageForArchiving(destResource, sourceContext, storageContext, file);
				storageContext.IsLastStorage(destStorage);
				string sourceFullPath = string.Empty;
				string destFullPath = string.Empty;
				try
				{
					sourceFullPath = file.GetUnconnectedFullPath(sourceResource);
					destFullPath = file.GetUnconnectedArchiveFullPath(destStorage);
					long fileLenght = new FileInfo(sourceFullPath).Length;
					string currentFile = string.Format("{0} ({1:N0} bytes)", Path.GetFileName(sourceFullPath), fileLenght);
					IProgress<long> currentProgress = null;
					if (progress != null)
					{
						long processed1 = processed;
						currentProgress = new Progress<long>(delegate (long value)
						{
							progress.Report(new Tuple<long, string>(processed1 + value, currentFile));
						});
					}
					log.Trace("TransferManager.ArchiveExamAsync - CopyFileAsync Begin");
					bool result = await this.CopyFileAsync(sourceFullPath, destFullPath, currentProgress, cancellationToken);
					log.TraceFormat("TransferManager.ArchiveExamAsync - CopyFileAsync End [ok={0}]", new object[]
					{
						result
					});
					processed += fileLenght;
					if (!result)
					{
						completed = false;
						break;
					}
					// Looks up the storage entity tracked by sourceContext by name, so the file's
					// archive parameters refer to an entity of that same context.
					Storage storageFile = sourceContext.Storages.FirstOrDefault((Storage m) => m.Name == destStorage.Name);
					file.AdjustArchiveParameterFromStorage(destFullPath, storageFile);
					// Saves the archive location before the local file is removed, so a failed
					// delete still leaves the archived copy recorded.
					sourceContext.SaveChanges();
					if (isMove)
					{
						log.DebugFormat("is move: delete file system '{0}' and remove reference", new object[]
						{
							file.FullPath
						});
						// For a move, the local file is deleted permanently, not sent to the
						// recycle bin.
						this.DeleteExamFileSystem(new List<ExamFile>
						{
							file
						}, sourceResource, false);
						file.ClearLocalReference();
					}
					sourceContext.SaveChanges();
				}
				catch (Exception ex)
				{
					log.ErrorFormat("TransferManager.MoveExamAsync Copy failed from \"{0}\" to \"{1}\": {2}", new object[]
					{
						sourceFullPath,
						destFullPath,
						ex.Message
					});
					// On exception the exam is unlocked without raising, so the original exception
					// is the one rethrown.
					this.UnlockExam(exam, sourceContext, false);
					throw;
				}
			}
			try
			{
				this.UnlockExam(exam, sourceContext, true);
			}
			catch
			{
				throw;
			}
			// False only when a copy was cancelled; files before it have already been archived and
			// saved.
			bool result2 = completed;
			return result2;
		}

		/// <summary>
		/// Resolves the resource to its folder and delegates to the overload below.
		/// </summary>
		public bool DeleteExamFileSystem(ICollection<ExamFile> examFiles, Resource resource, bool toRecycleBin = false)
		{
			return this.DeleteExamFileSystem(examFiles, resource.PathResource, toRecycleBin);
		}

		/// <summary>
		/// Deletes each file under resourceFolder (to the recycle bin or permanently), then removes
		/// the directories built from their paths. Note that it returns true when any step failed,
		/// not on success. A per-file failure is logged and the loop continues. One failure in the
		/// directory pass ends that pass.
		/// </summary>
		public bool DeleteExamFileSystem(ICollection<ExamFile> examFiles, string resourceFolder, bool toRecycleBin = false)
		{
			bool errorOccured = false;
			foreach (ExamFile file in examFiles)
			{
				string fullPath = file.GetUnconnectedFullPath(resourceFolder);
				try
				{
					log.DebugFormat("[DeleteExamFileSystem] Deleting file \"{0}\"", new object[]
					{
						fullPath
					});
					if (toRecycleBin)
					{
						FileOperation.MoveToRecycleBin(fullPath);
					}
					else
					{
						File.Delete(fullPath);
					}
				}
				catch (Exception ex)
				{
					errorOccured = true;
					log.ErrorFormat("[DeleteExamFileSystem] Method failed. Exception: {1}", new object[]
					{
						fullPath,
						ex.ToString()
					});
				}
			}
			try
			{
				// Runs only after all file deletions, so each directory is reached once its files
				// are gone.
				foreach (ExamFile file in examFiles)
				{
					FileOperation.DeleteDirectoryFromFilePath(file.GetUnconnectedFullPath(resourceFolder));
				}
			}
			catch (Exception ex2)
			{
				errorOccured = true;
				log.ErrorFormat("[DeleteExamFileSystem] Deleting directory \"{0}\" failed. Exception: {1}", new object[]
				{
					resourceFolder,
					ex2.ToString()
				});
			}
			return errorOccured;
		}

		/// <summary>
		/// Moves one staged file to its place in destResource and creates its directory first. A
		/// destination file with the same length counts as already moved. Returns false instead of
		/// throwing.
		/// </summary>
		public async Task<bool> MoveFileSystemToResource(ExamFile file, string sourceFullPath, Resource destResource, CancellationToken cancellationToken)
		{
			string destFullPath = string.Empty;
			try
			{
				destFullPath = file.GetUnconnectedFullPath(destResource);
				FileOperation.CreateDirectoryFromFilePath(destFullPath);
				log.DebugFormat("[TransferProcessor.MoveFileSystemToResource] Moving file from \"{0}\" to \"{1}\"", new object[]
				{
					sourceFullPath,
					destFullPath
				});
				// Same length is the only test used to treat the destination as an existing copy
				// of the source.
				if (FileOperation.ExistSameLengthFile(sourceFullPath, destFullPath))
				{
					log.DebugFormat("[TransferProcessor.MoveFileSystemToResource] Destination file \"{0}\" already exists with same length. Exiting MoveFileSystemToResource without moving file", new object[]
					{
						destFullPath
					});
					FileOperation.DeleteDirectoryFromFilePath(destFullPath);
					return true;
				}
				if (!await this.MoveFileAsync(sourceFullPath, destFullPath, cancellationToken))
				{
					FileOperation.DeleteDirectoryFromFilePath(destFullPath);
					return false;
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("[TransferProcessor.MoveFileSystemToResource] Method failed. Exception: {0}", new object[]
				{
					ex.ToString()
				});
				FileOperation.DeleteDirectoryFromFilePath(destFullPath);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies one file from sourceResource into destFolder without progress reporting. Returns
		/// false when the source is I/O locked, the copy is cancelled or any exception occurs. A
		/// destination with the same length counts as already copied.
		/// </summary>
		public async Task<bool> CopyFileSystemFromResource(ExamFile file, Resource sourceResource, string destFolder, CancellationToken cancellationToken)
		{
			if (file.IsUnconnectedFileIoLocked(sourceResource))
			{
				log.DebugFormat("[TransferProcessor.CopyFileSystemFromResource] Method failed: file \"{0}\" is I/O locked", new object[]
				{
					file.GetUnconnectedFullPath(sourceResource)
				});
				return false;
			}
			try
			{
				string sourceFullPath = file.GetUnconnectedFullPath(sourceResource);
				string destFullPath = file.GetUnconnectedFullPath(destFolder);
				FileOperation.CreateDirectoryFromFilePath(destFullPath);
				log.DebugFormat("[TransferProcessor.CopyFileSystemFromResource] start filecopy from \"{0}\" to \"{1}\"", new object[]
				{
					sourceFullPath,
					destFullPath
				});
				if (FileOperation.ExistSameLengthFile(sourceFullPath, destFullPath))
				{
					log.DebugFormat("[TransferProcessor.CopyFileSystemFromResource] File not copied! Destination file \"{0}\" already exists with same length", new object[]
					{
						destFullPath
					});
					return true;
				}
				if (!await this.CopyFileAsync(sourceFullPath, destFullPath, null, cancellationToken))
				{
					log.Debug("[TransferProcessor.CopyFileSystemFromResource] Method failed (CopyFileAsync)");
					return false;
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("[TransferProcessor.CopyFileSystemFromResource] Method failed. Exception: {0}", new object[]
				{
					ex.ToString()
				});
				return false;
			}
			log.Debug("[TransferProcessor.CopyFileSystemFromResource] Result OK");
			return true;
		}

		/// <summary>
		/// Moves every staged file into destResource. On the first failure or exception, it deletes
		/// the whole staging folder and the destination files of the full list, then returns false.
		/// </summary>
		public async Task<bool> MoveExamFileSystemFromTempAsync(List<ExamFile> examFilesCopiedToDestination, string tempResourceFolder, Resource destResource, IProgress<int> progress, CancellationToken cancellationToken)
		{
			bool result;
			try
			{
				foreach (ExamFile examFile in examFilesCopiedToDestination)
				{
					string sourceFullPath = examFile.GetUnconnectedFullPath(tempResourceFolder);
					examFile.GetUnconnectedFullPath(destResource);
					if (!await this.MoveFileSystemToResource(examFile, sourceFullPath, destResource, cancellationToken))
					{
						FileOperation.DeleteDirectory(tempResourceFolder, true);
						this.DeleteExamFileSystem(examFilesCopiedToDestination, destResource, false);
						result = false;
						return result;
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("[TransferProcessor.MoveExamFileSystemFromTempAsync] Method failed. Exception: {0}", new object[]
				{
					ex.ToString()
				});
				FileOperation.DeleteDirectory(tempResourceFolder, true);
				this.DeleteExamFileSystem(examFilesCopiedToDestination, destResource, false);
				result = false;
				return result;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Moves a file by renaming it after creating the destination directory. A failure removes
		/// the destination directory and yields false instead of an exception.
		/// </summary>
		private async Task<bool> MoveFileAsync(string sourceFullPath, string destFullPath, CancellationToken cancellationToken)
		{
			try
			{
				FileOperation.CreateDirectoryFromFilePath(destFullPath);
				log.DebugFormat("[TransferProcessor.MoveFileAsync] moving from \"{0}\" to \"{1}\"", new object[]
				{
					sourceFullPath,
					destFullPath
				});
				FileOperation.RenameFile(sourceFullPath, destFullPath);
			}
			catch (OperationCanceledException)
			{
				log.Debug("[TransferProcessor.MoveFileAsync] Operation cancelled");
				try
				{
					File.Delete(destFullPath);
				}
				catch (Exception ex)
				{
					log.ErrorFormat("[TransferProcessor.MoveFileAsync] Failed deleting file \"{0}\". Exception message: {1}", new object[]
					{
						destFullPath,
						ex.Message
					});
				}
				return false;
			}
			catch (Exception ex2)
			{
				log.ErrorFormat("[TransferProcessor.MoveFileAsync] Method failed. Exception message: {0}. Performing a rollback", new object[]
				{
					ex2.Message
				});
				try
				{
					FileOperation.DeleteDirectoryFromFilePath(destFullPath);
				}
				catch (Exception ex3)
				{
					log.ErrorFormat("[TransferProcessor.MoveFileAsync] DeleteDirectoryFromFullPath failed. Exception message: {0}", new object[]
					{
						ex3.Message
					});
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies one file in 81920-byte blocks, with progress reported as bytes copied within this
		/// file. Cancellation deletes the partial destination and returns false. Every other
		/// exception is logged and rethrown to the caller.
		/// </summary>
		private async Task<bool> CopyFileAsync(string sourceFullPath, string destFullPath, IProgress<long> progress, CancellationToken cancellationToken)
		{
			log.DebugFormat("[TransferManager.CopyFileAsync] copying from \"{0}\" to \"{1}\"", new object[]
			{
				sourceFullPath,
				destFullPath
			});
			bool result;
			try
			{
				FileOperation.CreateDirectoryFromFilePath(destFullPath);
				log.Trace("[TransferManager.CopyFileAsync] source File.Open");
				// FileShare.None holds the source open exclusively, so the copy fails instead of
				// reading a file another process is still writing.
				using (FileStream sourceStream = File.Open(sourceFullPath, FileMode.Open, FileAccess.Read, FileShare.None))
				{
					log.Trace("[TransferManager.CopyFileAsync] dest File.Create");
					using (FileStream destinationStream = File.Create(destFullPath, 81920, FileOptions.SequentialScan))
					{
						log.Trace("[TransferManager.CopyFileAsync] CopyToAsyncWithProgress Begin");
						long copiedSize = await sourceStream.CopyToAsyncWithProgress(destinationStream, progress, cancellationToken, 81920);
						log.TraceFormat("[TransferManager.CopyFileAsync] CopyToAsyncWithProgress End; result = {0}", new object[]
						{
							copiedSize
						});
						result = true;
					}
				}
			}
			catch (OperationCanceledException)
			{
				log.Debug("[TransferManager.CopyFileAsync] Operation cancelled");
				try
				{
					File.Delete(destFullPath);
				}
				catch (Exception ex)
				{
					log.ErrorFormat("[TransferManager.CopyFileAsync] Failed deleting file \"{0}\": {1}", new object[]
					{
						destFullPath,
						ex.ToString()
					});
				}
				result = false;
			}
			catch (Exception ex2)
			{
				log.ErrorFormat("[TransferManager.CopyFileAsync] Failed: {0}", new object[]
				{
					ex2.ToString()
				});
				throw;
			}
			return result;
		}

		/// <summary>
		/// Sets the transfer lock on the exam and saves it through sourceContext. Returns false
		/// when TryLockForTransfer refuses, which the callers treat as a lock held by a background
		/// transfer.
		/// </summary>
		private bool LockExam(Exam exam, DbContext sourceContext, bool raiseException)
		{
			bool result;
			try
			{
				if (exam.TryLockForTransfer())
				{
					// The lock is saved to the database at once, so other contexts can see it.
					sourceContext.SaveChanges();
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("TransferManager.LockExam failed: {0}", new object[]
				{
					ex.ToString()
				});
				if (raiseException)
				{
					throw new Exception(ResourceHelper.GetFormattedString(this.resMgr, "ErrorCannotLockExam", new object[]
					{
						exam.ToString(),
						ex.Message
					}), ex);
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Clears and saves the transfer lock only if the exam is locked, so calling it on an
		/// unlocked exam does nothing. With raiseException, a failure is rethrown wrapped in a
		/// localized message; otherwise it is only logged.
		/// </summary>
		private void UnlockExam(Exam exam, DbContext sourceContext, bool raiseException)
		{
			try
			{
				if (exam.IsLocked)
				{
					exam.BackgroundTransferUnlock();
					sourceContext.SaveChanges();
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("TransferManager.UnlockExam failed: {0}", new object[]
				{
					ex.ToString()
				});
				if (raiseException)
				{
					throw new Exception(ResourceHelper.GetFormattedString(this.resMgr, "ErrorCannotUnlockExam", new object[]
					{
						exam.ToString(),
						ex.Message
					}), ex);
				}
			}
		}

		/// <summary>
		/// Adds the exam and the given files to the destination database through
		/// TransferDifferentContextHelper. Each file's local path is recomputed from its internal
		/// id for destResource, and its UsedByResource is set. Returns null when the helper adds no
		/// exam. The save takes part in any transaction open on destContext.
		/// </summary>
		private Exam CopyExamDbDataToDest(List<ExamFile> examFileToCopy, Resource destResource, ArchiveContext destContext)
		{
			if (examFileToCopy == null)
			{
				throw new ArgumentNullException("examFileToCopy");
			}
			if (examFileToCopy.Count == 0)
			{
				throw new ArgumentException("examFileToCopy is empty");
			}
			if (destResource == null)
			{
				throw new ArgumentNullException("destResource");
			}
			if (destContext == null)
			{
				throw new ArgumentNullException("destContext");
			}
			Exam examDest;
			try
			{
				log.TraceFormat("CopyExamDbDataToDest before adding exam", new object[0]);
				examDest = TransferDifferentContextHelper.AddExam(destContext, examFileToCopy);
				log.TraceFormat("CopyExamDbDataToDest after adding exam, return value = {0}", new object[]
				{
					(examDest != null) ? examDest.ToString() : "NULL"
				});
				if (examDest == null)
				{
					return null;
				}
				foreach (ExamFile examFile in examDest.ExamFiles)
				{
					examFile.AdjustLocalPathFromInternalIdDisconnected(destResource);
					examFile.UsedByResource = destResource.Description;
				}
				destContext.SaveChanges();
			}
			catch (Exception ex)
			{
				log.ErrorFormat("[TransferProcessorService.CopyExamDbDataToDest] Method failed. Exception: {0}", new object[]
				{
					ex.ToString()
				});
				throw;
			}
			return examDest;
		}

		static readonly ILog log = LogManager.GetCurrentClassLogger();
	}
}
