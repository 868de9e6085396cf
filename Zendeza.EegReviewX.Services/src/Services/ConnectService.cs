/*
 * Edits electrode settings inside the Connect record and saves them through a shared multi-exam
 * EEG unit of work. Each modify method fetches the Connect, changes entries in its Electrodes
 * collection and passes the whole record back to the repository's Update. SaveConnect then commits
 * the unit of work, so callers make their modify calls first and save afterwards.
 */
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using System.Collections.Generic;

namespace Zendeza.EegReviewX.Services.Services
{
    public class ConnectService
    {
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;

        public ConnectService(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
        }

        #region Get Connect
        public Connect GetConnect()
        {
            return multiExamUnitOfWork.ConnectRepository.Get();
        }
        #endregion

        #region Modify Electrode's average status
        public void ModifyElectrodeAvgStatus(int electrodeID, bool value)
        {
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            // electrodeID is used directly as the index, so ID 3 changes Electrodes[3].
            connect.Electrodes[electrodeID].IsInAvg = value;
            multiExamUnitOfWork.ConnectRepository.Update(connect);
        }
        #endregion

        #region Modify Electrode's coordinates
        public void ModifyElectrodeCoordinates(List<Electrode> electrodeList)
        {
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            // Only latitude, longitude and IsInMap are copied; with duplicate IDs the last entry
            // wins.
            foreach (var elec in electrodeList)
            {
                connect.Electrodes[(int)elec.ID].MapLatitude = elec.MapLatitude;
                connect.Electrodes[(int)elec.ID].MapLongitude = elec.MapLongitude;
                connect.Electrodes[(int)elec.ID].IsInMap = elec.IsInMap;
            }
            multiExamUnitOfWork.ConnectRepository.Update(connect);
        }
        #endregion

        #region Save Connect
        public void SaveConnect()
        {
            // When the trace is read-only, nothing is committed and no error is raised.
            if (!multiExamUnitOfWork.MultiExamInfoTrace.IsReadOnly)
            {
                multiExamUnitOfWork.Commit();
            }
        }
        #endregion
}
}
