/*
 * Exposes a LanrelorSetting model to WPF bindings: each property reads or writes the wrapped model
 * directly and raises PropertyChanged under its own name. The three event-marker properties are
 * stored in the model as IDs and resolved on every read against filtered lists from
 * EventDefinitionSetupService, seizure and spike burst against all-line interval definitions,
 * spike against single-line instant ones. The constructor replaces any ID that does not resolve
 * with a known default, and IsLanrelorInstalled probes the registry apart from the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Eeg.Event;
using Microsoft.Win32;

namespace Zendeza.Lanrelor.Common
{
    public class LanrelorSettingViewModel : INotifyPropertyChanged
    {
        private LanrelorSetting _model = new LanrelorSetting();

        /// <summary>
        /// Defaults are filled only for marker settings that fail to resolve, so a saved choice
        /// that still resolves is kept. An ID whose definition was removed or no longer fits the
        /// filter reads as null and is replaced; when the default is absent too, FirstOrDefault
        /// yields null and the setter clears the ID.
        /// </summary>
        public LanrelorSettingViewModel(LanrelorSetting model)
        {
            _model = model;

            if (SeizureEventDefinition == null)
            {
                if (HasAllLineIntervalEventDefinitions)
                {
                    // For example, a model whose SeizureEventDefinitionID matches nothing in the
                    // all-line interval list gets the definition whose ID parses from
                    // EventMarkerDefinitionGuids.SeizureDetected, if the list holds one.
                    SeizureEventDefinition = AllLineIntervalEventDefinitions.FirstOrDefault(
                        e => e.ID == Guid.Parse(EventMarkerDefinitionGuids.SeizureDetected));
                }
                else
                {
                    // Goes through the setter, which stores Guid.Empty, the same result the
                    // default lookup would give on an empty list.
                    SeizureEventDefinition = null;
                }
            }

            if (SpikeEventDefinition == null)
            {
                if (HasSingleLineInstantlEventDefinitions)
                {
                    // The default comes from the single-line instant list, the same filter the
                    // getter resolves against, so the stored ID reads back as this definition.
                    SpikeEventDefinition = SingleLineInstantEventDefinitions.FirstOrDefault(
                        e => e.ID == Guid.Parse(EventMarkerDefinitionGuids.ResolvedSpikeDetected));
                }
                else
                {
                    SpikeEventDefinition = null;
                }
            }

            if(SpikeBurstDetectionEventDefinition == null)
            {
                if (HasAllLineIntervalEventDefinitions)
                {
                    SpikeBurstDetectionEventDefinition = AllLineIntervalEventDefinitions.FirstOrDefault(
                        e => e.ID == Guid.Parse(EventMarkerDefinitionGuids.SpikeBurstDetected));
                }
                else
                {
                    SpikeBurstDetectionEventDefinition = null;
                }
            }
        }

        public bool SeizureDetectionEnabled
        {
            get { return _model.SeizureDetectionEnabled; }
            // Setters write straight through to the model and always raise PropertyChanged, even
            // when the value is unchanged.
            set
            {
                this._model.SeizureDetectionEnabled = value;
                RaisePropertyChanged("SeizureDetectionEnabled");
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the stored ID names no definition in the all-line
        /// interval set.
        /// </summary>
        public EventMarkerDefinition SeizureEventDefinition
        {
            get
            {
                return this.AllLineIntervalEventDefinitions.FirstOrDefault(
                    e => e.ID == this._model.SeizureEventDefinitionID);
            }
            set
            {
                if (value == null)
                {
                    this._model.SeizureEventDefinitionID = Guid.Empty;
                }
                else
                {
                    this._model.SeizureEventDefinitionID = value.ID;
                }

                this.RaisePropertyChanged("SeizureEventDefinition");
            }
        }

        public bool SpikeDetectionEnabled
        {
            get { return _model.SpikeDetectionEnabled; }
            set
            {
                this._model.SpikeDetectionEnabled = value;
                RaisePropertyChanged("SpikeDetectionEnabled");
            }
        }

        public EventMarkerDefinition SpikeEventDefinition
        {
            get
            {
                return this.SingleLineInstantEventDefinitions.FirstOrDefault(
                    e => e.ID == this._model.SpikeEventDefinitionID);
            }
            set
            {
                if (value == null)
                {
                    this._model.SpikeEventDefinitionID = Guid.Empty;
                }
                else
                {
                    this._model.SpikeEventDefinitionID = value.ID;
                }

                this.RaisePropertyChanged("SpikeEventDefinition");
            }
        }

        public bool SpikeBurstDetectionEnabled
        {
            get { return _model.SpikeBurstDetectionEnabled; }
            set
            {
                this._model.SpikeBurstDetectionEnabled = value;
                RaisePropertyChanged("SpikeBurstDetectionEnabled");
            }
        }

        public EventMarkerDefinition SpikeBurstDetectionEventDefinition
        {
            get
            {
                return this.AllLineIntervalEventDefinitions.FirstOrDefault(
                    e => e.ID == this._model.SpikeBurstDetectionEventDefinitionID);
            }
            set
            {
                if (value == null)
                {
                    this._model.SpikeBurstDetectionEventDefinitionID = Guid.Empty;
                }
                else
                {
                    this._model.SpikeBurstDetectionEventDefinitionID = value.ID;
                }
                this.RaisePropertyChanged("SpikeBurstDetectionEventDefinition");
            }
        }

        public bool ShowOnNewAcquisition
        {
            get { return _model.ShowOnNewAcquisition; }
            set
            {
                this._model.ShowOnNewAcquisition = value;
                RaisePropertyChanged("ShowOnNewAcquisition");
            }
        }

        public LanrelorAcquisitionModes AcquisitionMode
        {
            get { return _model.AcquisitionMode; }
            set
            {
                this._model.AcquisitionMode = value;
                this.RaisePropertyChanged("AcquisitionMode");
            }
        }

        public bool EnableSeizureDetectionAlarm
        {
            get { return _model.EnableSeizureDetectionAlarm; }
            set
            {
                this._model.EnableSeizureDetectionAlarm = value;
                this.RaisePropertyChanged("EnableSeizureDetectionAlarm");
            }
        }

        public bool HasAllLineIntervalEventDefinitions
        {
            get
            {
                // Queries the service again on each read, so the flag reflects the current
                // definitions rather than a snapshot.
                return this.AllLineIntervalEventDefinitions.Count > 0;
            }
        }

        /// <summary>
        /// Rebuilt on every access: each read of this property, of the Has flag or of a marker
        /// getter calls GetAllEventDefinitions and filters by duration and reference type.
        /// </summary>
        public List<EventMarkerDefinition> AllLineIntervalEventDefinitions
        {
            get
            {
                var service = EventDefinitionSetupService.Instance;
                try
                {
                    return service.GetAllEventDefinitions().FindAll(
                        e => (e.DurationType == EventMarkerDurationType.Interval) &&
                        (e.ReferenceType == EventMarkerReferenceType.AllLines));
                }
                catch
                {
                    // Any failure of the service yields an empty list, so the Has flags turn false
                    // and marker properties read as null instead of the exception reaching the
                    // view.
                    return new List<EventMarkerDefinition>();
                }
            }
        }

        public bool HasSingleLineInstantlEventDefinitions
        {
            get
            {
                return this.SingleLineInstantEventDefinitions.Count > 0;
            }
        }

        public List<EventMarkerDefinition> SingleLineInstantEventDefinitions
        {
            get
            {
                var service = EventDefinitionSetupService.Instance;
                try
                {
                    return service.GetAllEventDefinitions().FindAll(
                        e => (e.DurationType == EventMarkerDurationType.ZeroDuration) &&
                        (e.ReferenceType == EventMarkerReferenceType.SingleLine));
                }
                catch
                {
                    return new List<EventMarkerDefinition>();
                }
            }
        }

        public bool IsLanrelorInstalled
        {
            get
            {
                // True when any entry in Constants.ValidLanrelorGuids has a type library key under
                // HKEY_LOCAL_MACHINE; Any stops at the first key found, and false is returned when
                // none exist or the list is empty.
                return Constants.ValidLanrelorGuids.Any(g =>
                {
                    // Each entry is wrapped in braces to form the TypeLib subkey name; OpenSubKey
                    // returns null when that key is missing.
                    using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\TypeLib\\{" + g + "}"))
                    {
                        return key != null;
                    }
                });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a NullReferenceException.
            var onPropertyChanged = this.PropertyChanged;

            if (onPropertyChanged != null)
            {
                // Callers pass property names as literal strings, which must match the property
                // names exactly for bindings to refresh.
                onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
