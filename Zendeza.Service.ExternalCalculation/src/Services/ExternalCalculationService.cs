/*
 * Loads external calculation plugins once, when the service is constructed, from a Plugins folder
 * beside the running assembly, and keeps them for the service's lifetime. Callers list the plugins
 * as DTOs, then start or stop one by its Guid. Each plugin's progress, completion, cancellation
 * and error events are re-raised as this service's own events with this service as sender, so
 * subscribers cannot tell which plugin fired. MergeEvents separately imports event markers from an
 * exchange file into a visit's event service and skips any marker the visit already has.
 */
using Zendeza.Data.Event;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.ExternalCalculation.Common;
using Zendeza.ExternalCalculation.Common.Dto;
using Zendeza.Service.ExternalCalculation.Object;
using Zendeza.Service.ExternalCalculation.ServiceContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Zendeza.Data.Event4;

namespace Zendeza.Service.ExternalCalculation.Services
{
    public class ExternalCalculationService : IExternalCalculationService, IExternalCalculationServiceEvents
    {
        /// <summary>
        /// The constructor fills this list, and every lookup by Guid searches it in load order.
        /// </summary>
        List<IExternalCalculationPlugin> plugins = new List<IExternalCalculationPlugin>();

        public ExternalCalculationService()
        {
            // The folder is found from this assembly's file location, not the working directory;
            // if it is missing, FindPluginsDll returns an empty list.
            string pluginsFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins");
            plugins = FindPlugins(pluginsFolder);
        }

        public List<PluginDto> GetExternalCalculationPlugin()
        {
            List<PluginDto> list = new List<PluginDto>();
            foreach (IExternalCalculationPlugin p in plugins)
            {
                // Only the plugin's identity and capability flags are copied; the plugin object
                // itself stays inside this service.
                PluginDto pd = new PluginDto()
                {
                    Guid = p.Guid,
                    Name = p.Name,
                    NeedTraceFilePathList = p.NeedTraceFilePathList,
                    NeedExchangeTraceFilePathList = p.NeedExchangeTraceFilePathList,
                    NeedExchangeEventFilePath = p.NeedExchangeEventFilePath,
                    NeedExchangeReportFilePath = p.NeedExchangeReportFilePath,
                    NeedExchangeTrendFilePathList = p.NeedExchangeTrendFilePathList,
                    NeedFilteredData = p.NeedFilteredData,
                    DerivationOptionEnabled = p.DerivationOptionEnabled,
                    TraceSelectionOptionEnabled = p.TraceSelectionOptionEnabled
                };
                list.Add(pd);
            }
            return list;
        }

        public int Start(Guid guid, PluginParametersDto pluginParameters)
        {
            // For an unknown Guid, FirstOrDefault yields null and the call throws
            // NullReferenceException; if two plugins share a Guid, the first one loaded is used.
            return plugins.FirstOrDefault(p => p.Guid == guid).Start(pluginParameters);
        }

        public bool Stop(Guid guid)
        {
            // Uses the same lookup as Start, so an unknown Guid throws here too instead of
            // returning false.
            return plugins.FirstOrDefault(p => p.Guid == guid).Stop();
        }

        private List<IExternalCalculationPlugin> FindPlugins(string pluginsFolder)
        {
            return FindPluginsDll(pluginsFolder);
        }

        private List<IExternalCalculationPlugin> FindPluginsDll(string pluginsFolder)
        {
            List<IExternalCalculationPlugin> list = new List<IExternalCalculationPlugin>();

            if (!Directory.Exists(pluginsFolder))
            {
                return list;
            }

            // Only top-level files whose names end in ExternalCalculation.dll are considered, and
            // an exception from loading one or reading its types propagates out of the
            // constructor.
            foreach (var file in Directory.GetFiles(pluginsFolder, "*ExternalCalculation.dll", SearchOption.TopDirectoryOnly))
            {
                Assembly pluginAssembly = Assembly.LoadFile(file);
                Type[] types = pluginAssembly.GetExportedTypes();

                foreach (Type type in types)
                {
                    // Each exported class whose interfaces include one with the plugin interface's
                    // full name is instantiated.
                    if (type.IsClass && type.GetInterface(typeof(IExternalCalculationPlugin).FullName) != null)
                    {
                        // A public parameterless constructor is required; otherwise GetConstructor
                        // returns null and the Invoke call throws.
                        IExternalCalculationPlugin plugin = type.GetConstructor(new Type[] { }).Invoke(new object[] { }) as IExternalCalculationPlugin;
                        // Subscribing before the plugin is added means its events reach the
                        // forwarding handlers from load time on.
                        plugin.Progress += plugin_Progress;
                        plugin.Completed += plugin_Completed;
                        plugin.Cancelled += plugin_Cancelled;
                        plugin.Error += plugin_Error;
                        list.Add(plugin);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The four handlers discard the plugin sender and forward only the payload.
        /// </summary>
        private void plugin_Progress(object sender, int e)
        {
            OnProgress(e);
        }

        private void plugin_Error(object sender, string e)
        {
            OnError(e);
        }

        private void plugin_Completed(object sender, EventArgs e)
        {
            OnCompleted();
        }

        private void plugin_Cancelled(object sender, EventArgs e)
        {
            OnCancelled();
        }
        
        #region IExternalCalculationServiceEvents

        public event EventHandler Completed;
        /// <summary>
        /// The delegate is copied to a local before the null check so that an unsubscribe between
        /// the check and the call cannot leave it null; null is passed as the EventArgs.
        /// </summary>
        protected void OnCompleted()
        {
            EventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        public event EventHandler Cancelled;
        protected void OnCancelled()
        {
            EventHandler handler = Cancelled;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        public event EventHandler<string> Error;
        protected void OnError(string e)
        {
            EventHandler<string> handler = Error;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<int> Progress;
        protected void OnProgress(int e)
        {
            EventHandler<int> handler = Progress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Returns silently if the exchange file does not exist; otherwise it adds to the visit
        /// only the file's markers that have no exact match among the visit's events.
        /// </summary>
        public void MergeEvents(EegService visitService, string exchangeEventFilePath)
        {
            if (!File.Exists(exchangeEventFilePath))
            {
                return;
            }

            List<EventMarker> externalCalculationsEvents = EventContextFactory.GetEventFileContext4(exchangeEventFilePath).EventMarkers;
            List<EventMarker> visitEvents = visitService.EventService.GetAllEvents();

            // The loop runs over a copy because matches are removed from the original list inside
            // it, which would otherwise break the enumeration.
            foreach (var e in externalCalculationsEvents.ToList())
            {
                // A marker is a duplicate only if begin, end, definition ID and both electrode IDs
                // all match one visit event; for example, the same times and definition with a
                // different second electrode is still imported.
                if (visitEvents.Exists(x => x.Begin == e.Begin
                    && x.End == e.End
                    && x.EventDefinition.ID == e.EventDefinition.ID
                    && x.InvNotInvElectrodeIDs.Item1 == e.InvNotInvElectrodeIDs.Item1
                    && x.InvNotInvElectrodeIDs.Item2 == e.InvNotInvElectrodeIDs.Item2))
                {
                    externalCalculationsEvents.Remove(e);
                }
            }

            // The surviving markers are flagged as external before the event service receives
            // them.
            externalCalculationsEvents.ForEach(e => e.IsExternal = true);

            visitService.EventService.AddExternalEventList(externalCalculationsEvents);

        }

    }
}
