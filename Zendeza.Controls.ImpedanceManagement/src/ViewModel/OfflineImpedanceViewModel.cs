/*
 * Loads the impedance checks of the current recording from the EegService registered under the
 * given service id, sorts them by check time and selects the most recent one. It reloads them
 * whenever that service reports a new EEG file. The electrode impedance list is not stored but
 * derived from the selected check, so changing the selection raises its change notice. Setting
 * IsClosed to true raises Closed for the docking host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.ImpedanceManagement.ViewModel
{
    /// <summary>
    /// Offline impedances panel of the EEG window: the impedance checks stored in the recording, and the
    /// electrode impedances of the chosen check.
    /// </summary>
    public class OfflineImpedanceViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel
    {
        private readonly EegService eegService;

        public OfflineImpedanceViewModel(int serviceId)
        {
            // The service is resolved by serviceId, so the panel follows only the recording of
            // that service instance.
            eegService = IocServiceContainer.GetService<EegService>(serviceId);
            // Subscribed before the first load, so any later file change reloads the list; the
            // lambda captures this view model, which keeps it reachable from the service for as
            // long as the service is alive.
            eegService.EegFileChanged += (s, e) => LoadImpedanceChecks();
            LoadImpedanceChecks();
        }

        public event EventHandler Closed;

        public string TargetName { get; set; }

        public string BindableName { get; set; }

        public string Caption
        {
            get => GetProperty(() => Caption);
            set => SetProperty(() => Caption, value);
        }

        public bool IsClosed
        {
            get => GetProperty(() => IsClosed);
            set => SetProperty(() => IsClosed, value, () =>
            {
                if (value)
                {
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>The checks of the recording, oldest first.</summary>
        public List<ImpedanceCheck> ImpedanceChecks
        {
            get => GetProperty(() => ImpedanceChecks);
            private set => SetProperty(() => ImpedanceChecks, value);
        }

        public ImpedanceCheck SelectedImpedanceCheck
        {
            get => GetProperty(() => SelectedImpedanceCheck);
            // Impedances is computed from the selection, so its change notice has to be raised
            // here or the electrode list would keep showing the previous check.
            set => SetProperty(() => SelectedImpedanceCheck, value, () => RaisePropertyChanged(() => Impedances));
        }

        /// <summary>
        /// With no check selected, for example when the recording has none, this returns a new
        /// empty list rather than null.
        /// </summary>
        public List<LineImpedance> Impedances => SelectedImpedanceCheck?.Impedances ?? new List<LineImpedance>();

        private void LoadImpedanceChecks()
        {
            // A null ImpedanceChecks on the trace counts as no checks; ordering by CheckTime puts
            // the oldest first, so LastOrDefault below picks the newest, or null when the list is
            // empty.
            ImpedanceChecks = (eegService.GetMultiExamInfoTrace().ImpedanceChecks ?? new List<ImpedanceCheck>())
                .OrderBy(c => c.CheckTime)
                .ToList();
            SelectedImpedanceCheck = ImpedanceChecks.LastOrDefault();
        }
    }
}
