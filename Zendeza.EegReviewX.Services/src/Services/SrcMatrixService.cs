using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Core.Repositories;
using Common.Logging;

namespace Zendeza.EegReviewX.Services.Services
{
    /// <summary>
    /// Classe per la gestione del servizio delle matrici sorgenti.
    /// </summary>
    public sealed class SrcMatrixService
    {
        /// <summary> Logger specifico del modulo. </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private IExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork;

        /// <summary>
        /// Unit of Work MultiExam.
        /// </summary>
        private MultiExamEegUnitOfWork multiExamUnitOfWork;

        /// <summary> Lista delle matrici sorgenti. </summary>
        private List<SrcMatrix> srcMatrixes;

        /// <summary> Connect attivo. </summary>
        private readonly Connect connect;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        /// <param name="multiExamUnitOfWork"> Unit of Work MultiExam.</param>
        /// <param name="externalSrcMatrixUnitOfWork"> Unit of Work SrcMatrix.</param>
        public SrcMatrixService(MultiExamEegUnitOfWork multiExamUnitOfWork, IExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
            this.externalSrcMatrixUnitOfWork = externalSrcMatrixUnitOfWork;
            connect = multiExamUnitOfWork.ConnectRepository.Get();
        }

        /// <summary>
        ///  Ottieni tutte le matrici sorgenti dal db.
        /// </summary>
        /// <returns>La lista delle matrici sorgenti.</returns>
        public List<SrcMatrix> GetAllMatrixes()
        {
            srcMatrixes = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll();
            foreach (var matrix in srcMatrixes)
            {
                matrix.Connect(connect);
            }
            return srcMatrixes;
        }

        /// <summary>
        /// Ottieni la matrice sorgente corrispondente all'ID.
        /// </summary>
        /// <param name="matrixId"> ID della matrice sorgente. </param>
        /// <returns> La matrice sorgente corrispondente all'ID. </returns>
        public SrcMatrix GetMatrix(Guid matrixId)
        {
            if (srcMatrixes == null)
            {
                srcMatrixes = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll();
            }

            var elem = srcMatrixes.Find(m => m.ID == matrixId);
            if (elem == null)
            {
                return null;
            }

            if (!elem.IsConnected)
            {
                elem.Connect(connect);
            }

            return elem;
        }

        /// <summary>
        ///  Salva (aggiorna/inserisci) le matrici sorgenti sul db.
        /// </summary>
        /// <param name="srcMatrixes">La lista delle matrici sorgenti da salvare. </param>
        public void SaveAllMatrixes(List<SrcMatrix> srcMatrixes)
        {
            foreach (var srcMatrix in srcMatrixes.ToList())
            {
                if (srcMatrix.IsTransient() || externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetByID(srcMatrix.ID) == null)
                    externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.Add(srcMatrix);
                else
                    UpdateMatrix(externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository, srcMatrix);
            }

            foreach (var item in externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll())
            {
                if (srcMatrixes.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.Remove(item);
                }
            }

            externalSrcMatrixUnitOfWork.Commit();
        }

        /// <summary>
        /// Salva (aggiorna/inserisci) una matrice sorgente sul db.
        /// </summary>
        /// <param name="srcMatrix">La matrice sorgente da salvare. </param>
        public void SaveMatrix(SrcMatrix srcMatrix)
        {
            if (srcMatrixes == null)
            {
                srcMatrixes = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll();
            }

            if (srcMatrix.IsTransient() || externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetByID(srcMatrix.ID) == null)
                externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.Add(srcMatrix);
            else
                UpdateMatrix(externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository, srcMatrix);

            externalSrcMatrixUnitOfWork.Commit();

            srcMatrix.EntityStatus = Domain.Core.Common.Types.EntityStatus.Unchanged;
        }

        /// <summary>
        ///  Aggiorna le matrici sorgenti sul db.
        /// </summary>
        /// <param name="repository"> repository.</param>
        /// <param name="srcMatrix">La matrice sorgente da aggiornare. </param>
        private void UpdateMatrix(IRepository<SrcMatrix, Guid> repository, SrcMatrix srcMatrix)
        {
            var elementToUpdate = repository.GetByID(srcMatrix.ID);
            if (elementToUpdate != null)
            {
                var elements = repository.GetAll();
                var index = elements.IndexOf(elementToUpdate);
                elements[index] = srcMatrix;
                repository.Update(srcMatrix);
            }
        }

        /// <summary>
        ///  Ottieni la matrice sorgente compatibile.
        /// </summary>
        /// <param name="srcMatrixId">Id della matrice sorgente. </param>
        ///  <returns> La matrice sorgente compatibile. </returns>
        public SrcMatrix GetCompatibleMatrix(Guid srcMatrixId)
        {
            var selectedSrcMatrix = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetByID(srcMatrixId);
            if (IsCompatibleMatrix(selectedSrcMatrix))
            {
                return selectedSrcMatrix;
            }

            selectedSrcMatrix = GetFirstCompatibleMatrix();
            return selectedSrcMatrix;
        }

        /// <summary>
        ///  Controlla se la matrice sorgente è compatibile.
        /// </summary>
        /// <param name="srcMatrix">La matrice sorgente da controllare.</param>
        /// <returns> Restituisce se è compatibile o meno. </returns>
        private bool IsCompatibleMatrix(SrcMatrix srcMatrix)
        {
            if (srcMatrix == null)
            {
                return false;
            }
            var electrodes = multiExamUnitOfWork.ConnectRepository.Get()
                                                           .Electrodes
                                                           .Where(currentElec => currentElec.Active && currentElec.Type == Domain.Types.ElectrodeType.Monopolar)
                                                           .ToList();

            var electrodesIdFromMatrix = srcMatrix.Lines.Select(x => x.ElectrodeID).ToList();

            if (electrodes.Count() != electrodesIdFromMatrix.Count())
            {
                return false;
            }

            for (var matrixIndex = 0; matrixIndex < electrodesIdFromMatrix.Count; matrixIndex++)
            {
                if (electrodes.FindIndex(x => x.ID == electrodesIdFromMatrix[matrixIndex]) == -1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  Ottieni la prima matrice sorgente compatibile.
        /// </summary>
        /// <returns> La prima matrice sorgente compatibile. </returns>
        private SrcMatrix GetFirstCompatibleMatrix()
        {
            if (srcMatrixes == null)
            {
                srcMatrixes = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll();
            }

            foreach (var srcMatrix in srcMatrixes)
            {
                if (IsCompatibleMatrix(srcMatrix))
                {
                    return srcMatrix;
                }
            }
            return null;
        }
    }
}
