/*
 * Keeps a montage store opened from a file path and makes it match an in-memory list of montages.
 * CommitTemporary adds montages that are new, updates those already stored, and removes stored
 * ones missing from the list, all through one lazily created repository. It does not call
 * SaveChanges, so Commit must run afterwards to save the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Common;
using Zendeza.Data.ExternalMontage;
using Zendeza.Data.ExternalMontage.Repositories;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;

namespace Zendeza.Data.Exam {
    public sealed class ExternalMontageUnitOfWork : IExternalMontageUnitOfWork {
        private ExternalMontageRepository externalMontageRepository;
        private readonly IExternalMontageContext externalMontageContext;

        public ExternalMontageUnitOfWork(string externalMontageFullPath) {
            externalMontageContext = ExternalMontageContextFactory.GetExternalMontageContext(externalMontageFullPath);
        }

        public IRepository<Montage, Guid> ExternalMontageRepository => 
            externalMontageRepository ?? (externalMontageRepository = new ExternalMontageRepository(externalMontageContext));

        public void Dispose() {
            ((IDisposable)externalMontageContext).Dispose();
        }

        public void Commit() {
            ((IDataContext)externalMontageContext).SaveChanges();
        }

        public void Undo() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Example: with A and B in the list and A and C stored, A is updated, B is added and C is
        /// removed; with an empty list, every stored montage is removed.
        /// </summary>
        public void CommitTemporary(List<Montage> montageCache) {
            var clonedMontageCache = new List<Montage>();

            foreach (var montage in montageCache) {
                // Each montage is disconnected before cloning and before it is handed to the
                // repository.
                montage.Disconnect();
                clonedMontageCache.Add((Montage)montage.Clone());
                // A montage goes through Add either when it is transient or when its ID is not
                // found in the store; only montages already stored go through UpdateMontage.
                if (montage.IsTransient() || ExternalMontageRepository.GetByID(montage.ID) == null) {
                    ExternalMontageRepository.Add(montage);
                } else {
                    UpdateMontage(ExternalMontageRepository, montage);
                }
            }

            // Stored montages are matched to the list by ID only, so a stored montage is kept
            // whenever any list entry has the same ID.
            foreach (var montageToRemove in ExternalMontageRepository.GetAll()) {
                if (montageCache.FirstOrDefault(m => m.ID == montageToRemove.ID) == null) {
                    ExternalMontageRepository.Remove(montageToRemove);
                }
            }
        }

        private void UpdateMontage(IRepository<Montage, Guid> repository, Montage montage) {
            Montage oldMontage = repository.GetByID(montage.ID);

            // If no stored montage has this ID, nothing changes.
            if (oldMontage != null) {
                List<Montage> repositoryClone = repository.GetAll();
                int oldMontageIndex = repositoryClone.IndexOf(oldMontage);

                // The list returned by GetAll is changed at the index of the old montage, and the
                // repository's Update is then called with the new montage.
                repositoryClone[oldMontageIndex] = montage;

                repository.Update(montage);
            }
        }
    }
}
