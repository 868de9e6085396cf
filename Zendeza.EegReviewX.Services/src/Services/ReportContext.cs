using System.Collections.Generic;
using System.Linq;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;

namespace Zendeza.EegReviewX.Services.Services
{
    /// <summary>
    /// Contenitore per contenere tutti i dati relativi a <see cref="ReportElement"/> e <see cref="ReportBlockElement"/>.
    /// </summary>
    public sealed class ReportContext
    {
        /// <summary>
        /// Tipi di report che sono Referti.
        /// </summary>
        private readonly ReportType[] reportTypes =
        {
            ReportType.Report,
            ReportType.TextReport
        };

        /// <summary>
        /// Tipi di report che sono Anamnesi.
        /// </summary>
        private readonly ReportType[] anamnesisTypes =
        {
            ReportType.Anamnesis
        };

        /// <summary>
        /// Costruttore privato.
        /// </summary>
        /// <param name="reportElements">Elenco degli elementi di report.</param>
        /// <param name="selectedReport">Report selezionato.</param>
        /// <param name="selectedModel">Modello selezionato.</param>
        /// <param name="reportModelElements">Lista di tutti i modelli di report.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        private ReportContext(
            List<ReportElement> reportElements,
            ReportElement selectedReport,
            List<ReportModelElement> reportModelElements,
            ReportModelElement selectedModel,
            List<ReportBlockElement> reportBlockElements)
        {
            ReportElements = reportElements;
            SelectedReport = selectedReport;
            ReportBlocks = reportBlockElements;

            if (reportElements != null)
            {
                Reports = reportElements.Where(e => e.ReportType.In(reportTypes)).ToList();
                Anamnesis = reportElements.Where(e => e.ReportType.In(anamnesisTypes)).ToList();
            }
        }

        /// <summary>
        /// Elenco degli elementi di report presenti su DB.
        /// </summary>
        public List<ReportElement> ReportElements { get; private set; }

        /// <summary>
        /// Elenco dei referti presenti su DB.
        /// </summary>
        public List<ReportElement> Reports { get; private set; }

        /// <summary>
        /// Elenco delle anamnesi presenti su DB.
        /// </summary>
        public List<ReportElement> Anamnesis { get; private set; }

        /// <summary>
        /// Referto selezionato.
        /// </summary>
        public ReportElement SelectedReport { get; private set; }

        /// <summary>
        /// Campi di report.
        /// </summary>
        public ReportFields ReportFields { get; private set; }

        /// <summary>
        /// Blocchi di report.
        /// </summary>
        public List<ReportBlockElement> ReportBlocks { get; private set; }

        /// <summary>
        /// Crea il <see cref="ReportContext"/> per la apertura di un referto.
        /// </summary>
        /// <param name="reportElements">Elenco degli elementi di report.</param>
        /// <param name="selectedReport">Report selezionato.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        /// <returns>Istanza di <see cref="ReportContext"/>.</returns>
        public static ReportContext CreateForOpenReport(List<ReportElement> reportElements, ReportElement selectedReport, List<ReportBlockElement> reportBlockElements)
        {
            return new ReportContext(reportElements, selectedReport, null, null, reportBlockElements);
        }

        /// <summary>
        /// Crea il <see cref="ReportContext"/> per la creazione di un referto.
        /// </summary>
        /// <param name="reportElements">Elenco degli elementi di report.</param>
        /// <param name="selectedReport">Report selezionato.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        /// <param name="reportModelElements">Lista di tutti i modelli di report.</param>
        /// <param name="selectedModel">Modello selezionato.</param>
        /// <returns>Istanza di <see cref="ReportContext"/>.</returns>
        public static ReportContext CreateForCreateReport(List<ReportElement> reportElements, ReportElement selectedReport, List<ReportModelElement> reportModelElements, ReportModelElement selectedModel, List<ReportBlockElement> reportBlockElements)
        {
            return new ReportContext(reportElements, selectedReport, reportModelElements, selectedModel, reportBlockElements);
        }

        /// <summary>
        /// Crea il <see cref="ReportContext"/> per la creazione di una anamnesi.
        /// </summary>
        /// <param name="reportElements">Elenco degli elementi di report.</param>
        /// <param name="selectedReport">Report selezionato.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        /// <param name="reportModelElements">Lista di tutti i modelli di report.</param>
        /// <param name="selectedModel">Modello selezionato.</param>
        /// <returns>Istanza di <see cref="ReportContext"/>.</returns>
        public static ReportContext CreateForCreateAnamnesi(List<ReportElement> reportElements, ReportElement selectedReport, List<ReportModelElement> reportModelElements, ReportModelElement selectedModel, List<ReportBlockElement> reportBlockElements)
        {
            return new ReportContext(reportElements, selectedReport, reportModelElements, selectedModel, reportBlockElements);
        }

        /// <summary>
        /// Aggiorna il <see cref="ReportElement"/> relativo al file del referto nel <see cref="SelectedReport"/>.
        /// </summary>
        /// <param name="tempPath">Path temporaneo.</param>
        /// <param name="finalPath">Path finale.</param>
        internal void UpdateReportFilePath(string tempPath, string finalPath)
        {
            var selectedReport = SelectedReport;
            var updatedReport = new ReportElement(selectedReport.ReportType, finalPath, selectedReport.Modifiable);
            SelectedReport = updatedReport;
        }
    }
}
