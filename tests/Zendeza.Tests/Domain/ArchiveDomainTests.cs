/*
 * Tests for the archive entities Resource, Patient, Exam and ExamFile. They cover how a resource
 * builds its connection string and temp folder, how a patient gets its relative folder and marker
 * exam, how an exam picks its primary file and guards transfers with a lock, and how an exam file
 * resolves its full path from a resource or a storage. Most tests only build objects in memory.
 * The last test writes to a unique temp folder and deletes it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;

namespace Zendeza.Tests.Domain
{
    public class ArchiveDomainTests
    {
        [Fact]
        public void ResourceConnectionStringAndTempFolder()
        {
            var sql = new Resource { Provider = "SQL", ServerName = "srv", DatabaseName = "db", PathResource = "/data/res" };
            Assert.Equal("Server=srv;Database=db;Trusted_Connection=true;", sql.ConnectionString);
            // The argument " Night " is trimmed and appended after "Temp_", so the folder is
            // /data/res/Temp_Night.
            Assert.Equal(Path.Combine("/data/res", "Temp_Night"), sql.GetTempResourceFolder(" Night "));
            var jet = new Resource { Provider = "JET", PathResource = "/data/res" };
            // Only the end of the JET path is checked, so whatever root precedes "database" does
            // not matter to this test.
            Assert.EndsWith(Path.Combine("database", "local archive system98.mdb"), jet.ConnectionString);
            Assert.False(jet.HasSameDb(sql));
            Assert.True(sql.IsTransient());
        }

        [Fact]
        public void ResourcePasswordWithSemicolonStaysOneValue()
        {
            // Both providers must quote a password holding ';' and '='. Parsing the string back
            // with DbConnectionStringBuilder must then return "pa;ss=1" as one Password value and
            // leave User ID untouched.
            foreach (var provider in new[] { "SQL", "MySql" })
            {
                var resource = new Resource { Provider = provider, ServerName = "srv", DatabaseName = "db", User = "reader", Password = "pa;ss=1", UseSqlAuthentication = true };
                var parsed = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = resource.ConnectionString };
                Assert.Equal(("reader", "pa;ss=1"), (parsed["User ID"], parsed["Password"]));
            }
        }

        [Fact]
        public void PatientRelativeFolder()
        {
            var patient = Patient.CreateNew();
            patient.ID = 42;
            // With a resource argument, the folder is "Archive Zendeza/PAT_<ID>". The bool
            // overload uses "patients" as the parent instead.
            Assert.Equal(Path.Combine("Archive Zendeza", "PAT_42"), patient.GetRelativePath(new Resource { Provider = "SQL" }));
            Assert.Equal(Path.Combine("patients", "PAT_42"), patient.GetRelativePath(true));

            var resource = new Resource { Description = "LOC1" };
            // Making the patient visible in a resource adds exactly one exam. If the count is not
            // 1, marker stays null and the next line throws rather than failing an assert.
            Assert.True(patient.SetVisibleInResource(resource));
            var marker = patient.Exams.Count == 1 ? new List<Exam>(patient.Exams)[0] : null;
            Assert.Equal((int)ExamFileTypeId.PatientMarker, new List<ExamFile>(marker.ExamFiles)[0].ExamFileTypeID);
        }

        [Fact]
        public void ExamTransferLockAndPrimaryFile()
        {
            var eegType = new ExamFileType { ID = 1, Priority = 1 };
            var eventsType = new ExamFileType { ID = 21, Priority = 2 };
            var exam = new Exam
            {
                ExamFiles = new List<ExamFile>
                {
                    new ExamFile { ID = 8, ExamFileTypeID = 21, ExamFileType = eventsType, Primary = true },
                    new ExamFile { ID = 9, ExamFileTypeID = 1, ExamFileType = eegType, Date = new DateTime(2024, 2, 1) },
                }
            };
            // File 8 starts as primary but has priority 2. After ControlPrimary the EEG file with
            // priority 1 is primary, and the exam's Date is taken from that file.
            exam.ControlPrimary();
            Assert.True(exam.PrimaryFile.IsEeg);
            Assert.Equal(new DateTime(2024, 2, 1), exam.Date);
            Assert.True(exam.EventFile.IsEventsFile);

            // The lock cannot be taken twice. It can only be taken again once
            // BackgroundTransferUnlock has released it.
            Assert.True(exam.TryLockForTransfer());
            Assert.False(exam.TryLockForTransfer());
            Assert.True(exam.IsLocked);
            exam.BackgroundTransferUnlock();
            Assert.True(exam.TryLockForTransfer());
        }

        [Fact]
        public void ExamFileConnectsToResourceOrStorage()
        {
            // A GUID in the folder name keeps repeated or parallel runs apart, and the finally
            // block removes the folder recursively.
            string root = Path.Combine(Path.GetTempPath(), "zdz-domain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "store"));
            try
            {
                var resource = new Resource { PathResource = root };
                var file = new ExamFile { ID = 12, ExamFileTypeID = 1, PathLocal = "EEG_12.trc", Exam = new Exam() };
                // Against the resource, FullPath is PathResource joined with PathLocal. Nothing
                // exists there, so CanOpen is FileNotPresent and the transfer is refused.
                file.Connect(resource, new List<Resource> { resource }, new List<Storage>(), "arc");
                Assert.Equal(Path.Combine(root, "EEG_12.trc"), file.FullPath);
                Assert.Equal(ExamFileCanOpen.FileNotPresent, file.CanOpen);
                Assert.False(file.CanPerformTransfer(resource));

                var storage = new Storage { ID = 4, Name = "S4", PathStorage = Path.Combine(root, "store") };
                // A real file is written where the storage expects the archived copy, so the
                // reconnect below finds it.
                File.WriteAllText(file.GetUnconnectedArchiveFullPath(storage), "x");
                file.AdjustArchiveParameterFromStorage(file.GetUnconnectedArchiveFullPath(storage), storage);
                // The local reference is cleared first, so Reconnect can only resolve through the
                // storage list and FullPath moves into the store folder.
                file.ClearLocalReference();
                file.Reconnect(new List<Storage> { storage });
                Assert.True(file.IsArchived());
                Assert.Equal(Path.Combine(root, "store", "EEG_12.trc"), file.FullPath);
                Assert.True(file.Equals(file.Duplicate()));
            }
            finally { Directory.Delete(root, true); }
        }
    }
}
