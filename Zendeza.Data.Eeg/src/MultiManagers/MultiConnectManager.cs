/*
 * Checks and updates the connect settings shared by all EEG data contexts, using the first context
 * as the reference. Validate and GetFirstDifferentConnect compare every context's Connect with the
 * first one through EqualsForMultiView. Set copies one Connect object into each context.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Eeg.ExtensionMethods;
using Zendeza.Domain.Entities;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiConnectManager : IMultiEntityManager<Connect, IEegDataContext>
    {
        private MultiEegContext eegFileContextList;
        public MultiConnectManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public string GetFirstDifferentConnect()
        {
            // Returns the RecordingDate text of the first context, in list order, whose Connect
            // does not match the first context's Connect under EqualsForMultiView.
            return eegFileContextList.EegDataContexts.FirstOrDefault(d => !d.Connect.EqualsForMultiView(eegFileContextList.EegDataContexts.First().Connect)).RecordingDate.ToString();
        }

        public bool Validate()
        {
            return eegFileContextList.EegDataContexts.All(d => d.Connect.EqualsForMultiView(eegFileContextList.EegDataContexts.First().Connect));
        }

        public Connect Get()
        {
            return eegFileContextList.EegDataContexts.First().Connect;
        }

        public bool Set(Connect connect, List<IEegDataContext> changedDataContexts)
        {
            if (connect == null) return false;
            var modified = false;

            // Only New or Modified entities are applied. Every context then refers to the same
            // Connect instance, and all contexts are appended to the changed list.
            if (connect.EntityStatus == EntityStatus.Modified 
                || connect.EntityStatus == EntityStatus.New)
            {
                foreach (var eff in eegFileContextList.EegDataContexts)
                {
                    eff.Connect = connect;
                }
                changedDataContexts.AddRange(eegFileContextList.EegDataContexts);
                modified = true;
            }

            return modified;
        }
    }
}
