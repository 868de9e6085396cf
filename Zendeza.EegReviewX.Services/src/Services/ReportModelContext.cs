using System.Collections.Generic;
using Zendeza.Services.Dto;

namespace Zendeza.EegReviewX.Services.Services
{
    /// <summary>
    /// Contenitore per contenere tutti i dati relativi a <see cref="ReportModelElement"/>.
    /// </summary>
    public sealed class ReportModelContext
    {
        /// <summary>
        /// Costruttore privato.
        /// </summary>
        /// <param name="reportModelElements">Elenco dei modelli di report.</param>
        /// <param name="selectedModel">Modello selezionato.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        private ReportModelContext(
            List<ReportModelElement> reportModelElements,
            ReportModelElement selectedModel,
            List<ReportBlockElement> reportBlockElements)
        {
            Models = reportModelElements;
            SelectedModel = selectedModel;
            ReportBlocks = reportBlockElements;
        }

        /// <summary>
        /// Elenco dei modelli di report.
        /// </summary>
        public List<ReportModelElement> Models { get; private set; }

        /// <summary>
        /// Modello selezionato.
        /// </summary>
        public ReportModelElement SelectedModel { get; private set; }

        /// <summary>
        /// Campi di report.
        /// </summary>
        public ReportFields ReportFields { get; private set; }

        /// <summary>
        /// Blocchi di report.
        /// </summary>
        public List<ReportBlockElement> ReportBlocks { get; private set; }

        /// <summary>
        /// Crea il <see cref="ReportModelContext"/> per la apertura del manager.
        /// </summary>
        /// <param name="reportModelElements">Elenco dei modelli di report.</param>
        /// <param name="selectedModel">Modello selezionato.</param>
        /// <param name="reportBlockElements">Lista dei blocchi di report.</param>
        /// <returns>Istanza di <see cref="ReportModelContext"/>.</returns>
        public static ReportModelContext CreateForManageModels(List<ReportModelElement> reportModelElements, ReportModelElement selectedModel, List<ReportBlockElement> reportBlockElements)
        {
            return new ReportModelContext(reportModelElements, selectedModel, reportBlockElements);
        }
    }
}
