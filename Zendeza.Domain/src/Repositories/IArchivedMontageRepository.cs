/*
 * Guid-keyed montage repository with one extra query that returns a single montage of all recorded
 * electrodes.
 */
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using System;

namespace Zendeza.Domain.Repositories
{
    public interface IArchivedMontageRepository : IRepository<Montage, Guid>
    {
        Montage GetAllRecordedElectrodesMontage();
    }
}
