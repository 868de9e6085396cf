/*
 * Keeps the montage panel of one EEG window in step with that window. The constructor loads
 * electrodes and the brain image, then registers for MontageMessage with the window ID as token.
 * Incoming messages replace the lines, the name or the hilited and selected line indexes. A click
 * on an electrode computes which lines use it. UnregisterMessages must be called to stop receiving
 * messages, and IsClosed set to true raises Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.MontageManagement.Objects;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.MontageManagement.ViewModel
{
    /// <summary>
    /// Montage panel of the EEG window: the electrodes on the brain picture and the derivations of the
    /// current montage, with the lines hilited and selected in the trace view.
    /// </summary>
    public class MontageViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger
    {
        /// <summary>
        /// Messenger token. It is the same in Register and Unregister, so only this window's
        /// messages arrive and the right registration is removed.
        /// </summary>
        private readonly int windowId;
        private readonly EegService eegService;

        public MontageViewModel(int windowId, int serviceId)
        {
            this.windowId = windowId;
            eegService = IocServiceContainer.GetService<EegService>(serviceId);
            Electrodes = eegService.ConnectService.GetConnect()?.Electrodes;
            BrainImage = eegService.BrainImageService.GetImage();

            Messenger.Default.Register<MontageMessage>(this, windowId, OnMontageMessage);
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
            // The callback runs when the value changes, so Closed fires once per change to true.
            set => SetProperty(() => IsClosed, value, () =>
            {
                if (value)
                {
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public List<Electrode> Electrodes
        {
            get => GetProperty(() => Electrodes);
            private set => SetProperty(() => Electrodes, value);
        }

        public BrainImage BrainImage
        {
            get => GetProperty(() => BrainImage);
            private set => SetProperty(() => BrainImage, value);
        }

        public List<MontageLine> MontageLines
        {
            get => GetProperty(() => MontageLines);
            private set => SetProperty(() => MontageLines, value);
        }

        public string MontageName
        {
            get => GetProperty(() => MontageName);
            private set => SetProperty(() => MontageName, value);
        }

        /// <summary>
        /// Indexes into MontageLines, like CurrentSelectedLines.
        /// </summary>
        public List<int> CurrentHilitedLines
        {
            get => GetProperty(() => CurrentHilitedLines);
            set => SetProperty(() => CurrentHilitedLines, value);
        }

        public List<int> CurrentSelectedLines
        {
            get => GetProperty(() => CurrentSelectedLines);
            set => SetProperty(() => CurrentSelectedLines, value);
        }

        public List<long> CurrentSelectedElectrodes
        {
            get => GetProperty(() => CurrentSelectedElectrodes);
            set => SetProperty(() => CurrentSelectedElectrodes, value);
        }

        /// <summary>A click on an electrode selects it and the derivations it takes part in.</summary>
        public DelegateCommand<InputChannel> CommandSelectElectrode => new DelegateCommand<InputChannel>(channel =>
        {
            // Selects every line whose inverting or non-inverting ID is the clicked electrode, by
            // index. For example, lines (1,2), (2,3), (4,5) and a click on 2 give [0, 1]. A null
            // MontageLines gives an empty list.
            CurrentSelectedElectrodes = new List<long> { channel.ID };
            CurrentSelectedLines = (MontageLines ?? new List<MontageLine>())
                .Select((line, index) => new { line, index })
                .Where(x => x.line.InvNotInvElectrodeIDs.Item1 == channel.ID || x.line.InvNotInvElectrodeIDs.Item2 == channel.ID)
                .Select(x => x.index)
                .ToList();
        }, channel => channel != null);

        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<MontageMessage>(this, windowId, OnMontageMessage);
        }

        private void OnMontageMessage(MontageMessage message)
        {
            // Message types not listed here are ignored.
            switch (message.MessageType)
            {
                case MontageMessageType.ContentLoaded:
                // Both message types reload electrodes and image before taking the lines.
                case MontageMessageType.SetMontageLines:
                    // The connect may have changed with the file (new electrode positions).
                    Electrodes = eegService.ConnectService.GetConnect()?.Electrodes;
                    BrainImage = eegService.BrainImageService.GetImage();
                    // The message's list is used as it is, so line indexes from later messages
                    // refer to it.
                    MontageLines = message.MontageLines;
                    break;
                case MontageMessageType.SetMontageName:
                    MontageName = message.MontageName;
                    break;
                case MontageMessageType.SelectedLines:
                    CurrentSelectedLines = message.CurrentSelectedLines;
                    break;
                case MontageMessageType.HilitedLines:
                    CurrentHilitedLines = message.CurrentHilitedLines;
                    break;
            }
        }
    }
}
