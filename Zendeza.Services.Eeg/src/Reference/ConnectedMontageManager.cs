/*
 * Loads montages from the exam's repositories and binds them to the exam's Connect data before
 * returning them. Both methods return null when no exam unit of work is given. The montage objects
 * obtained from the repositories are modified in place and then returned.
 */
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;

namespace Zendeza.Services.Eeg.Reference
{
    public static class ConnectedMontageManager
    {
        public static List<Montage> GetAsRecordedConnectedMontage(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null)
                return null;

            List<Montage> montages = multiExamUnitOfWork.AsRecordedMontageRepository.GetAll();
            Connect connect = multiExamUnitOfWork.ConnectRepository.Get();

            foreach (Montage montage in montages)
            {
                // Each loaded montage is tagged AsRecorded before it is connected.
                montage.MontageType = MontageType.AsRecorded;
                montage.Connect(connect);
            }
            return montages;
        }

        public static Montage GetConnectedMontageByID(Guid montageID, MultiExamEegUnitOfWork multiExamUnitOfWork, IExternalMontageUnitOfWork externalMontageUnitOfWork)
        {
            if (multiExamUnitOfWork == null)
                return null;

            // The lookup order is as-recorded, then archived, then the external repository if
            // neither has the ID.
            Montage montage = multiExamUnitOfWork.AsRecordedMontageRepository.GetByID(montageID) ??
                              multiExamUnitOfWork.ArchivedMontageRepository.GetByID(montageID);

			if (montage == null)
				montage = externalMontageUnitOfWork.ExternalMontageRepository.GetByID(montageID);
			
			// The all-recorded-electrodes ID overrides any earlier match with the montage from its
			// own repository.
			if (montageID == Infrastructure.EegCommon.Montages.MontageDefinitionGuids.AllRecordedElectrodesGuid)
                montage = multiExamUnitOfWork.AllRecordedElectrodesMontageRepository.Get();

            if (montage == null)
                return null;

            // An already connected montage is returned without fetching Connect again.
            if (montage.IsConnected)
                return montage;

            Connect connect = multiExamUnitOfWork.ConnectRepository.Get();
            montage.Connect(connect);

			return montage;
        }

    }
}
