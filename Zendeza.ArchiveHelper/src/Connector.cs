/*
 * Gives callers a static entry point to the shared ArchiveService singleton, keyed by a resource
 * Guid plus an exam or file id. Callers run InitResources first, then use the lookups and creation
 * helpers. Almost every method starts by resolving the resource through GetResourceById. Opening a
 * report runs as a chain: CanOpenReportExt finds the newest report for an EEG file, reads its
 * storage name, and retries CanOpenReport. Between retries it asks the caller's callback whether
 * to bring the file online via MakeReportOnline. Creation helpers either clone the exam's primary
 * file into a new non-primary file or create an EEG trace exam.
 */
using System;
using System.Linq;
using Zendeza.Domain;
using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Services.Archive;
using Zendeza.Services.Dto.Types;

namespace Zendeza.ArchiveHelper
{
    public static class Connector
    {
        /// <summary>
        /// Read once when the type is initialised; because it is static readonly, a null here stays
        /// null, so every null check below gives the same answer for the whole process.
        /// </summary>
        private static readonly ArchiveService ArchiveService = ArchiveService.Instance;
        private const string ArchiveServiceNotInitialized = "archiveService not initialized";

        // Inizializza il ArchiveService
        public static void InitResources(string resourceFullPath)
        {
            if (ArchiveService == null)
            {
                throw new InvalidOperationException();
            }
            
            ArchiveService.Init(resourceFullPath);
        }

        // Permette di recuperare il file primario di un esame
        private static ExamFile GetExamFilePrimary(Guid resourceId, int examId)
        {
            if (ArchiveService == null)
                throw new InvalidOperationException(ArchiveServiceNotInitialized);

            // A missing resource throws here, while GetExamFileStorageName and CanCreateReport
            // turn the same case into an empty string or false.
            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceId}");
            }

            return ArchiveService.GetPrimaryFileByIdExam(_Resource,examId);
        }

        public static ExamContext GetPrimaryExamContext(Guid resourceId, int examId)
        {
            // Returns null only when the primary file is missing; an unknown resource throws from
            // GetExamFilePrimary. Doctor, Technician, ReqDoctor and HospitalDepartment must all be
            // non-null, and names are joined first-then-last, so FirstName "A" and LastName "B"
            // give "A, B".
            var _Exam = GetExamFilePrimary(resourceId, examId);
            if (_Exam == null)
            {
                return null;
            }

            return new ExamContext
            {
                ExamComment = _Exam.Comment,
                ExamDoctor = _Exam.Doctor.FirstName + ", " + _Exam.Doctor.LastName,
                ExamTechnician = _Exam.Technician.FirstName + ", " + _Exam.Technician.LastName,
                ExamRequiring = _Exam.ReqDoctor.FirstName + ", " + _Exam.ReqDoctor.LastName,
                ExamHospital = _Exam.HospitalDepartment.Name,
                ExamFileDate = _Exam.Date
            };
        }

        /// <summary>
        /// Every failure path returns string.Empty rather than throwing, and CanOpenReportExt reads
        /// empty as "no storage to ask the user about". fileId may arrive as the -1 or -2 value
        /// from FindAssociatedReportId.
        /// </summary>
        private static string GetExamFileStorageName(Guid resourceId, int fileId)
        {
            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                return string.Empty;
            }
            
            var _ExamFile = ArchiveService.GetFileById(_Resource,fileId);
            if (_ExamFile == null)
            {
                return string.Empty;
            }
            
            if (_ExamFile.Storage == null)
            {
                return string.Empty;
            }
            
            return _ExamFile.Storage.Name;
        }

        /// <summary>
        /// restituisce il fileid collegato al fileId oppure -1 se non ci sono report
        /// oppure -2 se è tutto jet
        /// </summary>
        private static int FindAssociatedReportId(Guid resourceID, int eegFileID)
        {
            var _Resource = ArchiveService.GetResourceById(resourceID);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceID}");
            }
            
            // Collects the report files of the exam that owns the EEG file; when there are
            // several, the one with the latest Date wins, so of two reports the later-dated one's
            // ID is returned.
            var examFiles = ArchiveService.GetExamByIdFile(_Resource, eegFileID).GetReportExamFiles();
            if (examFiles.Count > 0)
            {
                return examFiles.OrderByDescending(f => f.Date).FirstOrDefault().ID;
            }

            // Both sentinels are below zero, so CanOpenReport treats -1 and -2 alike and returns
            // NoReport.
            if (_Resource.IsResourceJetProvider())
            {
                return -2;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Restituisce la possiblilità di associare il report ad un EEG
        /// </summary>
        /// <param name="resourceID">id della risorsa con l'EEG </param>
        /// <param name="eegFileID">filID file eeg di cui trovare il report</param>
        /// <param name="offlineResourceConfirmationFunction">Risposta dell'utente se reimportare la risorsa</param>
        public static ExamFileCanOpenDto CanOpenReportExt(
            Guid resourceID,
            int eegFileID,
            Func<string, bool> offlineResourceConfirmationFunction)
        {
            // Always assigned by the while condition before the loop body or the return can read
            // it.
            ExamFileCanOpenDto _Result;
            var _LoopCount = 0;
            const int _MaxCountLoop = 3;
            var _ReportFileID = FindAssociatedReportId(resourceID, eegFileID);
            // Read once before the loop, so the callback is shown the storage name as it was
            // before any refresh.
            var _StorageName = GetExamFileStorageName(resourceID, _ReportFileID);

            // CanOpenReport runs before the counter test, so it executes once more even after the
            // counter is pushed past the limit, and _Result comes from that last call. With three
            // "yes" answers the condition is evaluated with counts 0, 1, 2 and 3, giving four
            // CanOpenReport calls and three confirmations. A "no" answer or an empty storage name
            // sets the count to 4, which stops the loop after one further check.
            while ((_Result = CanOpenReport(resourceID, _ReportFileID)) == ExamFileCanOpenDto.FileNotPresent
                   && _LoopCount < _MaxCountLoop)
            {
                // c'è lo storage
                if (_StorageName != string.Empty)
                {
                    // e ho confermato l' utente
                    if (offlineResourceConfirmationFunction.Invoke(_StorageName))
                    {
                        MakeReportOnline(resourceID, _ReportFileID);
                        //ricevere di nuovo il canopen, perché qui il file è refreshato
                        _LoopCount++;
                    }
                    else
                    {
                        //l'utente ha detto NO, interrompere il loop
                        _LoopCount = _MaxCountLoop + 1;
                    }
                }
                else
                {
                    _LoopCount = _MaxCountLoop + 1;
                }
            }

            return _Result;
        }


        private static ExamFileCanOpenDto CanOpenReport(
            Guid resourceID,
            int reportID)
        {
            if (ArchiveService == null)
                throw new InvalidOperationException(ArchiveServiceNotInitialized);

            var _Resource = ArchiveService.GetResourceById(resourceID);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceID}");
            }
            
            // Valid report ids are zero or more; the -1 and -2 sentinels skip the lookup.
            if (reportID > -1)
            {
                var _ExamFile = ArchiveService.GetFileById(_Resource, reportID);
                var tmpOpenReport = (ExamFileCanOpenDto)ArchiveService.CanOpen(_ExamFile, _Resource);
                // Only FileNotPresent triggers the automatic attempt to bring the file online;
                // every other state is returned as is.
                if (tmpOpenReport != ExamFileCanOpenDto.FileNotPresent )
                {
                    return tmpOpenReport;
                }
                // One silent online attempt happens before the file is checked again, so the
                // caller's prompt in CanOpenReportExt appears only if this attempt still leaves
                // the file missing.
                MakeReportOnline(resourceID, reportID);
                tmpOpenReport = (ExamFileCanOpenDto)ArchiveService.CanOpen(_ExamFile, _Resource);
                return tmpOpenReport;
            }

            return ExamFileCanOpenDto.NoReport;
        }


        /// <summary>
        /// Reindirizza l'esame dai Mount nel path temporaneo. Ora l'esame è reso Online. Tutti i
        /// path da adesso in poi saranno diversi in quanto riferiscono al path temporaneo
        /// non andranno interrogate queste info fin quando non si chiudono e poi riaprono archivio.
        /// </summary>
        private static void MakeReportOnline(Guid resourceId, int FileId)
        {
            if (ArchiveService == null)
                throw new InvalidOperationException(ArchiveServiceNotInitialized);

            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceId}");
            }
            // Storages are refreshed before the file is re-read, so the file passed to
            // MakeExamOnline reflects the refreshed storage state rather than an earlier lookup.
            ArchiveService.RefreshStorages(_Resource);
            var _ReportFile = ArchiveService.GetFileById(_Resource, FileId);
            ArchiveService.MakeExamOnline(_ReportFile, _Resource);
        }

        public static bool CanCreateReport(Guid resourceId)
        {
            // Unlike the helpers that throw, an unknown resource simply yields false here.
            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                return false;
            }
            
            // Se è tutto in jet non si può inserire un report
            if (_Resource.IsResourceJetProvider())
            {
                return false;
            }

            // Se l'esame è readonly non si può inserire un report.
            if (!_Resource.ModeRW)
            {
                return false;
            }

            // Se non è un holter normale, non si può inserire un report.
            if (_Resource.ResourceType == ResourceDescriptionType.HolterEcg ||
                _Resource.ResourceType == ResourceDescriptionType.HolterMap ||
                _Resource.ResourceType == ResourceDescriptionType.ECGPressCG
                )
            {
                return false; 
            }

            return true;
        }

        public static string CreateEventsFile(Guid resourceId, int examId, string tempFilePath)
        {
            // Each of the three public creators fixes a file type and delegates; the results
            // differ: a stored path for files, a bool for the EEG trace exam.
            return CreateFile(resourceId, examId, ExamFileTypeId.EventsFile, tempFilePath);
        }

        public static string CreateFftFile(Guid resourceId, int examId, string tempFilePath)
        {
            return CreateFile(resourceId, examId, ExamFileTypeId.Fft, tempFilePath);
        }

        public static bool CreateEegTraceExam(Guid resourceId, int examId, string tempFilePath, string comment)
        {
            return CreateExam(resourceId, examId, ExamFileTypeId.EegTrace, tempFilePath, comment);
        }

        private static string CreateFile(Guid resourceId, int examId, 
            ExamFileTypeId fileTypeId,
            string tempfilePath)
        {
            if (ArchiveService == null)
                throw new InvalidOperationException(ArchiveServiceNotInitialized);

            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceId}");
            }
            
            // The exam must exist and have a primary file, since both are dereferenced without
            // checks. The duplicate carries over the primary file's other fields, such as doctors
            // and dates, and only the lines below change it.
            var _BaseExam = ArchiveService.GetExamById(_Resource,examId).PrimaryFile.Duplicate();

            
            // Clearing Primary keeps the original file as the exam's primary one.
            _BaseExam.Primary = false; //ora sarà una copia dell' originale;
            _BaseExam.ExamFileTypeID = (int)fileTypeId;
            _BaseExam.TempFullPath = tempfilePath;
            _BaseExam.Comment = string.Empty;

            var examFile = ArchiveService.CreateExamFile(_Resource, _BaseExam);

            ArchiveService.AddExamFileToResource(_Resource, examFile, true);

            // The returned path is the one assigned by CreateExamFile, which callers should use
            // instead of tempfilePath.
            return examFile.FullPath;
        }

        /// <summary>
        /// CreateEegTraceExam passes its examId into this patientId parameter, which is then
        /// forwarded in the patient-id position.
        /// </summary>
        private static bool CreateExam(Guid resourceId, int patientId,
            ExamFileTypeId fileTypeId,
            string tempfilePath, 
            string comment)
        {
            if (ArchiveService == null)
                throw new InvalidOperationException(ArchiveServiceNotInitialized);

            var _Resource = ArchiveService.GetResourceById(resourceId);
            if (_Resource == null)
            {
                throw new InvalidOperationException($"resource not found (resource id={resourceId}");
            }

            // Only EegTrace creates anything; any other type returns false without touching the
            // archive, though the resource has already been validated. The new exam is stamped
            // with the local DateTime.Now.
            switch (fileTypeId)
            {
                case ExamFileTypeId.EegTrace:
                return ArchiveService.CreateExamFileAndExam(resourceId, ExamFileTypeId.EegTrace,
                    patientId, tempfilePath, DateTime.Now, true, comment);
                default:
                    return false;
            }            
        }
    }
}
