/*
 * Gathers analyser protocols from every data context in a multi-analyser context, and writes
 * changed protocols back to those contexts. GetAll joins each context's AnalyserProtocols in the
 * order the contexts are listed. SetAll walks the given protocols, dispatches each one by its
 * EntityStatus, and adds every context it writes to into the caller-supplied list.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System.Collections.Generic;

namespace Zendeza.Data.Analyser.MultiManagers
{
    public class MultiAnalyserProtocolManager : IMultiEntityManager<AnalyserProtocol, IAnalyserDataContext>
    {
        private IMultiAnalyserContext multiAnalyserContext;

        public MultiAnalyserProtocolManager(IMultiAnalyserContext multiAnalyserContext)
        {
            this.multiAnalyserContext = multiAnalyserContext;
        }

        public List<AnalyserProtocol> GetAll()
        {
            List<AnalyserProtocol> result = new List<AnalyserProtocol>();
            foreach (var analyserDataContext in multiAnalyserContext.Contexts)
                result.AddRange(analyserDataContext.AnalyserProtocols);

            return result;
        }

        public bool SetAll(List<AnalyserProtocol> analyserProtocol, List<IAnalyserDataContext> changedDataContext)
        {
            // A null list gives false, the same answer as a list that holds only Unchanged
            // protocols.
            if (analyserProtocol == null)
                return false;

            // Becomes true as soon as any protocol that is not Unchanged has been dispatched.
            bool result = false;
            foreach (AnalyserProtocol protocol in analyserProtocol)
            {
                switch (protocol.EntityStatus)
                {
                    case EntityStatus.New:
                        AddEntity(protocol, changedDataContext);
                        break;
                    case EntityStatus.Modified:
                        ModifyEntity(protocol, changedDataContext);
                        break;
                    case EntityStatus.Deleted:
                        DeleteEntity(protocol, changedDataContext);
                        break;
                    case EntityStatus.Unchanged:
                        // Skips the `result = true` below, so Unchanged protocols never count as a
                        // change.
                        continue;
                }

                result = true;
            }

            return result;
        }

        private void DeleteEntity(AnalyserProtocol analyserProtocol, List<IAnalyserDataContext> changedAnalyserDataFileContexts)
        {
        }

        private void AddEntity(AnalyserProtocol analyserProtocol, List<IAnalyserDataContext> changedAnalyserDataFileContexts)
        {
            foreach (IAnalyserDataContext analyserFile in multiAnalyserContext.Contexts)
            {
                // Replaces the context's whole protocol list with a one-item list instead of
                // appending to it. With two New protocols, the second call overwrites the first in
                // every context.
                analyserFile.AnalyserProtocols = new List<AnalyserProtocol>() { analyserProtocol };

                // Each context is added once per protocol handled, so after two protocols the list
                // holds every context twice.
                changedAnalyserDataFileContexts.Add(analyserFile);
            }
        }

        private bool ModifyEntity(AnalyserProtocol analyserProtocol, List<IAnalyserDataContext> changedAnalyserDataFileContexts)
        {
            foreach (IAnalyserDataContext analyserFile in multiAnalyserContext.Contexts)
            {
                // Same replacement as in AddEntity: every context ends up holding only this
                // protocol.
                analyserFile.AnalyserProtocols = new List<AnalyserProtocol>() { analyserProtocol };
                changedAnalyserDataFileContexts.Add(analyserFile);
            }

            return true;
        }
    }
}
