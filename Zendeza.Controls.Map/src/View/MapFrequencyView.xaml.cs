/*
 * Builds one Map2D per enabled frequency band, pairing the enabled bands in order with the view
 * model's MapData arrays. Each map gets its band's own stored scale and a label built from the
 * band's text and its two limits in Hz. Like the amplitude panel, the view follows its DataContext
 * and rebuilds all maps through the dispatcher when a watched property changes. A scale edited in
 * a map is sent to the view model's band command and mirrored into FrequencyBandSettings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.Map.InternalControls;
using Zendeza.Controls.Map.ViewModel;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Map.View
{
    /// <summary>
    /// Frequency maps panel: one map per visible frequency band (MapFrequencyViewModel.MapData), each on its own scale.
    /// </summary>
    public partial class MapFrequencyView : UserControl
    {
        private MapFrequencyViewModel viewModel;

        public MapFrequencyView()
        {
            InitializeComponent();
            comboInterpolation.ItemsSource = Enum.GetValues(typeof(MapInterpolationType));
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the previous view model before hooking the new one stops an old
            // DataContext from still triggering rebuilds.
            if (viewModel != null)
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            viewModel = DataContext as MapFrequencyViewModel;
            if (viewModel != null)
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            Refresh();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MapFrequencyViewModel.MapData):
                case nameof(MapFrequencyViewModel.Electrodes):
                case nameof(MapFrequencyViewModel.InterpolationType):
                case nameof(MapFrequencyViewModel.MatrixSize):
                case nameof(MapFrequencyViewModel.AutoFit):
                // Scale changes are not watched: each band's scale lives in FrequencyBandSettings,
                // and ChangeBandScale updates it without a rebuild.
                case nameof(MapFrequencyViewModel.ShowElectrodes):
                    Dispatcher.BeginInvoke(new Action(Refresh));
                    break;
            }
        }

        private void Refresh()
        {
            mapsPanel.Children.Clear();
            var bands = viewModel?.FrequencyBandSettings;
            if (viewModel?.MapData == null || bands == null || viewModel.Electrodes == null || viewModel.Electrodes.Count == 0)
                return;

            // MapData holds one array per visible band, in band order.
            int dataIndex = 0;
            // dataIndex advances only for enabled bands, so with bands [on, off, on] the second
            // MapData array goes to the third band; the loop stops as soon as either list runs
            // out.
            for (int bandIndex = 0; bandIndex < bands.Count && dataIndex < viewModel.MapData.Count; bandIndex++)
            {
                var band = bands[bandIndex];
                // Item1 is the band's enabled flag; a disabled band gets no map and uses up no
                // data.
                if (!band.Item1)
                    continue;
                var map = new Map2D
                {
                    Electrodes = viewModel.Electrodes,
                    InterpolationType = viewModel.InterpolationType,
                    MatrixSize = viewModel.MatrixSize,
                    AutoFit = viewModel.AutoFit,
                    MaxScaleValue = band.Item5,
                    MinScaleValue = band.Item6,
                    ShowElectrodes = viewModel.ShowElectrodes,
                    Unit = "µV²",
                    LegendInformation = string.Format("{0} {1}-{2} Hz", band.Item2, band.Item3, band.Item4)
                };
                // The band index is copied on every iteration so that each handler reports its own
                // band, not the loop variable's final value.
                int index = bandIndex;
                map.MaxScaleValueChanged += (s, e) => ChangeBandScale(index, map, true);
                map.MinScaleValueChanged += (s, e) => ChangeBandScale(index, map, false);
                // With AutoFit on, frequency data makes each map fit its own grid; otherwise the
                // band's Item5/Item6 scale applies.
                map.SetFrequencyMapData(viewModel.MapData[dataIndex++]);
                mapsPanel.Children.Add(map);
            }
        }

        private void ChangeBandScale(int bandIndex, Map2D map, bool isMax)
        {
            // The bound that changed is read back from the map, after its setter has already
            // stored it and skipped equal values.
            var value = isMax ? map.MaxScaleValue : map.MinScaleValue;
            if (isMax)
                viewModel.CommandChangedFrequencyBandMaxScaleValue.Execute(new Tuple<int, decimal>(bandIndex, value));
            else
                viewModel.CommandChangedFrequencyBandMinScaleValue.Execute(new Tuple<int, decimal>(bandIndex, value));
            // Keep the panel's copy of the band in step with the stored setting.
            var band = viewModel.FrequencyBandSettings[bandIndex];
            // Tuples are immutable, so the entry is replaced by a new one with only the changed
            // bound swapped. For example, (true, "B", 8, 13, 20, 0) with a new max of 30 becomes
            // (true, "B", 8, 13, 30, 0).
            viewModel.FrequencyBandSettings[bandIndex] = new Tuple<bool, string, decimal, decimal, decimal, decimal>(
                band.Item1, band.Item2, band.Item3, band.Item4, isMax ? value : band.Item5, isMax ? band.Item6 : value);
        }
    }
}
