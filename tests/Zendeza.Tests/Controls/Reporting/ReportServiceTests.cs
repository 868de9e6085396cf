/*
 * Checks what the report service prepares for the editor from a folder of files. For ManageModels,
 * it reads templates from Models and blocks from Blocks, and types each by its Whole or Users
 * subfolder. For a new anamnesis or report, it sets the target path and fills ReportFields from
 * the visit. A DocumentStore round trip then checks that merged fields and typed text survive
 * saving the report.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using DevExpress.XtraRichEdit;
using Xunit;
using Zendeza.Domain.ComplexTypes;
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;
using RichEditFormat = DevExpress.XtraRichEdit.DocumentFormat;

namespace Zendeza.Tests.Controls.Reporting
{
    /// <summary>
    /// What the report service hands the editor: for ManageModels the templates and blocks of the shared (Whole)
    /// and own (Users) folders, each with the folder kind the editor duplicates, renames and groups by; for a new
    /// anamnesis or report its target and the patient's merge fields, which fill the fields of the report's template.
    /// </summary>
    public class ReportServiceTests : IDisposable
    {
        /// <summary>
        /// Each test instance works in its own temporary folder, which Dispose deletes recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ReportServiceTests_" + Guid.NewGuid().ToString("N"));

        public ReportServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Creates the file at the folder joined with the given parts, making any missing
        /// directories, and gives it a minimal RTF body so the service finds a document; returns
        /// the full path.
        /// </summary>
        private string Touch(params string[] parts)
        {
            string path = Path.Combine(new[] { folder }.Concat(parts).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "{\\rtf1 }");
            return path;
        }

        [Fact]
        public void ManageModelsListsSharedAndUserTemplatesAndBlocks()
        {
            string whole = Touch("Models", "Whole", "Standard.doc");
            string user = Touch("Models", "Users", "Mine.doc");
            string wholeBlock = Touch("Blocks", "Whole", "Normal_1.doc");
            string userBlock = Touch("Blocks", "Users", "Artefacts_2.doc");

            // A shared template gets ReportModelType.Whole, but a shared block gets
            // ReportBlockType.WholeUsers; own files under Users get User in both cases.
            var service = new ReportService(ReportOperation.MANAGEMENT);
            Assert.True(service.OpenModels(folder));

            var models = service.GetReportModels().ToDictionary(m => m.FilePath, m => m.ModelType);
            Assert.Equal(2, models.Count);
            Assert.Equal(ReportModelType.Whole, models[whole]);
            Assert.Equal(ReportModelType.User, models[user]);
            var blocks = service.GetReportBlocks().ToDictionary(b => b.FilePath, b => b.BlockType);
            Assert.Equal(2, blocks.Count);
            Assert.Equal(ReportBlockType.WholeUsers, blocks[wholeBlock]);
            Assert.Equal(ReportBlockType.User, blocks[userBlock]);
            // With one shared and one own template, the shared one is selected.
            Assert.Equal(whole, service.GetSelectedModel().FilePath);
        }

        [Fact]
        public void NewAnamnesisGetsItsTargetAndThePatientsFieldsWithoutAnExam()
        {
            string target = Path.Combine(folder, "anamnesis.docx");
            // An empty ExamFiles list is the no-exam case, so the fields below come only from the
            // patient.
            var visit = new VisitContext { PatientLastName = "Rossi", PatientFirstName = "Mario", ExamFiles = new List<ExamContext>() };

            var service = new ReportService(ReportOperation.MANAGEMENT);
            Assert.True(service.CreateNewAnamnesis(folder, target, visit));

            Assert.Equal(target, service.GetSelectedReport().FilePath);
            Assert.Equal(ReportType.Anamnesis, service.GetSelectedReport().ReportType);
            ReportFields fields = service.GetFields();
            Assert.Equal("Rossi", fields.LastName);
            // Info joins the names as last name, comma, first name; with no exam the doctor field
            // is an empty string, not null.
            Assert.Equal("Rossi, Mario", fields.Info);
            Assert.Equal("", fields.ExamDoctor);
        }

        [Fact]
        public void NewReportFromAnRtfTemplateKeepsThePatientsValuesAndTheTypedTextWhenReopened()
        {
            string template = Path.Combine(folder, "Standard.rtf");
            // The template holds two MERGEFIELD fields whose names contain spaces, each with a
            // placeholder result, around fixed text and an empty Conclusions paragraph.
            File.WriteAllText(template, @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Patient: {\field{\*\fldinst { MERGEFIELD ""Last name"" \\* MERGEFORMAT }}"
                + @"{\fldrslt {\'abLast name\'bb}}} {\field{\*\fldinst MERGEFIELD ""First name""}{\fldrslt First}}\par Conclusions:\par}");
            var visit = new VisitContext { PatientLastName = "Rossi", PatientFirstName = "Mario", ExamFiles = new List<ExamContext>() };
            var service = new ReportService(ReportOperation.MANAGEMENT);
            Assert.True(service.CreateNewReport(folder, Path.Combine(folder, "report.docx"), visit));
            ReportFields fields = service.GetFields();

            // The editor's mail-merge record holds the fields under their shown names.
            IDictionary<string, object> record = new ExpandoObject();
            record["Last name"] = fields.LastName;
            record["First name"] = fields.FirstName;
            var document = new DocumentStore();
            using (Stream stream = File.OpenRead(template))
                document.Load(stream, RichEditFormat.Rtf);
            document.Merge(new List<object> { record });
            // The control hands its document back as RTF before saving: here with a typed paragraph.
            document.Rtf = document.Rtf.Insert(document.Rtf.LastIndexOf('}'), @"{No anomalies.\par}");
            // The document is saved as OpenXml to the .docx path the service chose for the report,
            // then reloaded from there.
            document.Save(service.GetSelectedReport().FilePath, RichEditFormat.OpenXml);

            var reopened = new DocumentStore();
            using (Stream stream = File.OpenRead(service.GetSelectedReport().FilePath))
                reopened.Load(stream, RichEditFormat.OpenXml);
            // The first paragraph shows the placeholders replaced by the patient's names, and the
            // typed paragraph follows Conclusions.
            Assert.Equal(new[] { "Patient: Rossi Mario", "Conclusions:", "No anomalies." }, reopened.Paragraphs);
        }
    }
}
