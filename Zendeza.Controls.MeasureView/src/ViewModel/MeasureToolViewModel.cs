/*
 * Listens for advanced cursor messages sent with its window id and turns each one into two
 * results: the selected lines' samples with their derivation labels, and a power spectrum for each
 * line. Both results are replaced as whole new objects, so bindings see a property change. The
 * spectrum frequency range is read from settings at construction and written back by SaveSettings.
 * UnregisterMessages uses the same window id token to stop delivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Measure.Messages;
using Zendeza.Controls.Measure.Objects;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Calculations.Fourier;
using Zendeza.Framework.Utility;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Settings;

namespace Zendeza.Controls.Measure.ViewModel
{
    /// <summary>
    /// Measure tool panel: the samples of the lines selected by the advanced measure cursors and their power spectra.
    /// </summary>
    public class MeasureToolViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger
    {
        private readonly int windowId;
        private readonly int serviceId;
        /// <summary>
        /// May be null when no settings service is resolved; both uses go through ?., and reading
        /// falls back to default settings.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        public MeasureToolViewModel(int windowId, int serviceId)
        {
            this.windowId = windowId;
            this.serviceId = serviceId;

            // The defaults of 0 and 32 apply when there is no service or no stored setting.
            var settings = settingsService?.GetSetting<MeasureToolSettings>() ?? new MeasureToolSettings();
            FftFrequencyMin = settings.FftFrequencyMin;
            FftFrequencyMax = settings.FftFrequencyMax;

            // The window id is the message token, so only messages sent with this token reach this
            // panel.
            Messenger.Default.Register<MessageAdvancedCursorProperties>(this, windowId, OnAdvancedCursorProperties);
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

        public MeasureDirectData DirectData
        {
            get => GetProperty(() => DirectData);
            private set => SetProperty(() => DirectData, value);
        }

        public MeasureFftData FftData
        {
            get => GetProperty(() => FftData);
            private set => SetProperty(() => FftData, value);
        }

        public double FftFrequencyMin
        {
            get => GetProperty(() => FftFrequencyMin);
            set => SetProperty(() => FftFrequencyMin, value);
        }

        public double FftFrequencyMax
        {
            get => GetProperty(() => FftFrequencyMax);
            set => SetProperty(() => FftFrequencyMax, value);
        }

        public void SaveSettings()
        {
            settingsService?.SetSetting(new MeasureToolSettings { FftFrequencyMin = FftFrequencyMin, FftFrequencyMax = FftFrequencyMax });
        }

        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<MessageAdvancedCursorProperties>(this, windowId, OnAdvancedCursorProperties);
        }

        private void OnAdvancedCursorProperties(MessageAdvancedCursorProperties message)
        {
            // A message without lines yields empty measure and spectrum lists rather than null.
            var lines = message.SelectedLines ?? new List<LineData>();
            // The unit is taken from the first line and applied to all lines; with no lines it is
            // the enum's default value.
            var unitOfMeasure = lines.Count > 0 ? lines[0].MontageLine.UnitOfMeasure : default(Zendeza.Domain.Types.UnitOfMeasure);

            DirectData = new MeasureDirectData
            {
                LeftCursor = message.LeftCursor,
                RightCursor = message.RightCursor,
                UnitOfMeasure = unitOfMeasure,
                Measures = lines.Select(l => new SingleMeasure { Data = l.Data, Derivation = DerivationOf(l) }).ToList()
            };

            // A spectrum is null for any line with fewer than two samples or a non-positive
            // sampling frequency.
            FftData = new MeasureFftData
            {
                UnitOfMeasure = unitOfMeasure,
                Ffts = lines.Select(l => new SingleFft { Data = PowerSpectrum(l.Data, l.SamplingFrequency), SamplingFrequency = l.SamplingFrequency, Derivation = DerivationOf(l) }).ToList()
            };
        }

        private static string DerivationOf(LineData line)
        {
            var ml = line.MontageLine;
            // Without a non-inverting label the derivation is the inverting label alone; otherwise
            // it is "A-B", e.g. "Fp1-F3".
            return string.IsNullOrEmpty(ml.LabelNotInverting) ? ml.LabelInverting : ml.LabelInverting + "-" + ml.LabelNotInverting;
        }

        /// <summary>Power spectral density (0 .. fs/2) of the samples less their mean.</summary>
        private static double[] PowerSpectrum(double[] data, int samplingFrequency)
        {
            if (data == null || data.Length < 2 || samplingFrequency <= 0)
            {
                return null;
            }
            // Removing the mean first keeps the DC offset out of the spectrum's lowest bin; e.g.
            // samples 10, 12, 8 become 0, 2, -2.
            var mean = data.Average();
            var centred = data.Select(v => v - mean).ToArray();
            return Psd.Process(new Fft(centred.Length).DftOttimaTab(centred), samplingFrequency);
        }
    }
}
