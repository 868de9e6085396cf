/*
 * Builds one Map2D per entry of the view model's MapData. Each map is labelled with the entry's
 * time and coloured on a common range taken from the electrode values of all entries. The view
 * follows its DataContext, resubscribing to the current MapAmplitudeViewModel, and rebuilds every
 * map from scratch, through the dispatcher, when a watched property changes. A scale edited in any
 * map is written back to the view model, and that change then rebuilds all maps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.Map.InternalControls;
using Zendeza.Controls.Map.ViewModel;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Map.View
{
    /// <summary>
    /// Amplitude maps panel: one map per amplitude cursor of the trace (MapAmplitudeViewModel.MapData), on a common scale.
    /// </summary>
    public partial class MapAmplitudeView : UserControl
    {
        private MapAmplitudeViewModel viewModel;

        public MapAmplitudeView()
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
            viewModel = DataContext as MapAmplitudeViewModel;
            if (viewModel != null)
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            Refresh();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MapAmplitudeViewModel.MapData):
                case nameof(MapAmplitudeViewModel.Electrodes):
                case nameof(MapAmplitudeViewModel.InterpolationType):
                case nameof(MapAmplitudeViewModel.MatrixSize):
                case nameof(MapAmplitudeViewModel.AutoFit):
                case nameof(MapAmplitudeViewModel.MaxScaleValue):
                case nameof(MapAmplitudeViewModel.MinScaleValue):
                case nameof(MapAmplitudeViewModel.ShowElectrodes):
                    // The rebuild is queued on the control's dispatcher instead of running inside
                    // the property setter, so it runs after the setter returns.
                    Dispatcher.BeginInvoke(new Action(Refresh));
                    break;
            }
        }

        private void Refresh()
        {
            mapsPanel.Children.Clear();
            // All maps are removed first, so without data or electrodes the panel is left empty.
            if (viewModel?.MapData == null || viewModel.Electrodes == null || viewModel.Electrodes.Count == 0)
                return;

            var count = viewModel.Electrodes.Count;
            // Only the first count values of each entry belong to electrodes, matching what Map2D
            // draws. For example, entries {3, -2, 9} and {5, 1, 7} with two electrodes give a
            // range of -2..5.
            var values = viewModel.MapData.SelectMany(d => d.Item2.Take(count)).ToList();
            var max = values.Count > 0 ? values.Max() : 0;
            var min = values.Count > 0 ? values.Min() : 0;
            foreach (var data in viewModel.MapData)
            {
                var map = new Map2D
                {
                    Electrodes = viewModel.Electrodes,
                    InterpolationType = viewModel.InterpolationType,
                    MatrixSize = viewModel.MatrixSize,
                    AutoFit = viewModel.AutoFit,
                    MaxScaleValue = viewModel.MaxScaleValue,
                    MinScaleValue = viewModel.MinScaleValue,
                    ShowElectrodes = viewModel.ShowElectrodes,
                    Unit = "µV",
                    LegendInformation = data.Item1.ToString("HH:mm:ss.fff")
                };
                // A scale typed into one map sets the shared view model value; its change notice
                // then rebuilds every map with that value.
                map.MaxScaleValueChanged += (s, e) => viewModel.MaxScaleValue = map.MaxScaleValue;
                map.MinScaleValueChanged += (s, e) => viewModel.MinScaleValue = map.MinScaleValue;
                // The setters above cannot draw because the new map has no data yet; this call
                // draws it, and the shared range applies when AutoFit is on.
                map.SetAmplitudeMapData(data.Item2, max, min);
                mapsPanel.Children.Add(map);
            }
        }

        private void ComboNumberOfMaps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only an int selection is forwarded; any other selected item is ignored.
            if (viewModel != null && comboNumberOfMaps.SelectedItem is int value)
                viewModel.CommandChangedNumberOfMaps.Execute(value);
        }
    }
}
