using System.Collections.Generic;
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;

namespace Zendeza.EegReviewX.Services.Services
{
    /// <summary>
    /// Classe per la gestione del servizio delle sezioni.
    /// </summary>
    public sealed class SectionService
    {
        /// <summary>
        /// Unit of Work MultiExam.
        /// </summary>
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        /// <param name="multiExamUnitOfWork"> Unit of Work MultiExam.</param>
        public SectionService(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
        }

        /// <summary>
        /// Ottieni tutte le sezioni dal db.
        /// </summary>
        /// <returns>La lista delle sezioni.</returns>
        public List<Section> GetAllSections()
        {
            return multiExamUnitOfWork.SectionRepository.GetAll();
        }
    }
}
