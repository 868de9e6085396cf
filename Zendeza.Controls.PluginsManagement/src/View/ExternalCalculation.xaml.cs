/*
 * Exposes the settings of an external-calculation panel as WPF dependency properties so a host can
 * bind them. Choice lists (plugins, montage lines, interval marker definitions) flow into the
 * control, while the user's picks and the option flags flow back through two-way defaults. Status
 * text and a progress number flow in for display. Each CLR property is a thin wrapper over
 * GetValue/SetValue on the static field registered under the same name, and the control keeps no
 * other state.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.PluginsManagement.View
{
    /// <summary>
    /// Interaction logic for ExternalCalculation.xaml
    /// </summary>
    public partial class ExternalCalculation : UserControl
    {
        /// <summary>
        /// No metadata is given, so the default is null and bindings default to one-way; the
        /// control only reads this list. The registered name must match the CLR property name
        /// exactly for markup bindings to reach it. Changing items inside the same List instance
        /// raises no change, because List is not observable and SetValue with the same reference
        /// does nothing, so assign a new list instead.
        /// </summary>
        public static readonly DependencyProperty PluginListProperty = DependencyProperty.Register("PluginList", typeof(List<Tuple<Guid, string>>), typeof(ExternalCalculation));
        /// <summary>
        /// BindsTwoWayByDefault makes a binding without an explicit Mode write the user's choice
        /// back to its source. System.Tuple compares by value, so a new Tuple with the same Guid
        /// and text matches an entry of PluginList.
        /// </summary>
        public static readonly DependencyProperty SelectedPluginProperty = DependencyProperty.Register("SelectedPlugin", typeof(Tuple<Guid, string>), typeof(ExternalCalculation), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty TextMessageProperty = DependencyProperty.Register("TextMessage", typeof(string), typeof(ExternalCalculation), new PropertyMetadata(string.Empty));
        /// <summary>
        /// The default must be a boxed int (0, not 0L or 0.0), because registration throws when the
        /// default's type differs from the property type.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue", typeof(int), typeof(ExternalCalculation), new PropertyMetadata(0));
        /// <summary>
        /// Each line is a long key paired with its text, and it follows the same one-way,
        /// null-default rules as PluginList.
        /// </summary>
        public static readonly DependencyProperty MontageLinesProperty = DependencyProperty.Register("MontageLines", typeof(List<Tuple<long, string>>), typeof(ExternalCalculation));
        /// <summary>
        /// Defaults to true and binds two-way, so the host can read back a change made in the
        /// panel.
        /// </summary>
        public static readonly DependencyProperty IsLineSelectionEnabledProperty = DependencyProperty.Register("IsLineSelectionEnabled", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// "All lines" and "selected lines" form one choice, and the defaults of true and false
        /// leave exactly one set at start. Each flag is stored on its own with no coercion, so
        /// whoever sets one must clear the other.
        /// </summary>
        public static readonly DependencyProperty IsOptionAllMontageLinesProperty = DependencyProperty.Register("IsOptionAllMontageLines", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IsOptionSelectedLinesProperty = DependencyProperty.Register("IsOptionSelectedLines", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Binds two-way so the chosen subset returns to the source. It starts as null rather than
        /// empty, so readers must handle null until a choice is made.
        /// </summary>
        public static readonly DependencyProperty SelectedLinesProperty = DependencyProperty.Register("SelectedLines", typeof(List<Tuple<long, string>>), typeof(ExternalCalculation), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Lists the marker definitions offered for picking an interval, keyed by Guid, and the
        /// control only reads it.
        /// </summary>
        public static readonly DependencyProperty AllLineIntervalMarkerDefinitionsProperty = DependencyProperty.Register("AllLineIntervalMarkerDefinitions", typeof(List<Tuple<Guid, string>>), typeof(ExternalCalculation));
        public static readonly DependencyProperty IsIntervalSelectionEnabledProperty = DependencyProperty.Register("IsIntervalSelectionEnabled", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Whole trace, current page and selected interval form a second choice. Only whole trace
        /// starts true, and as with the line options, no callback keeps the three flags consistent.
        /// </summary>
        public static readonly DependencyProperty IsOptionWholeTraceProperty = DependencyProperty.Register("IsOptionWholeTrace", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IsOptionCurrentPageProperty = DependencyProperty.Register("IsOptionCurrentPage", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IsOptionSelectedIntervalProperty = DependencyProperty.Register("IsOptionSelectedInterval", typeof(bool), typeof(ExternalCalculation), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Holds the marker whose interval is used, and it starts as null.
        /// </summary>
        public static readonly DependencyProperty SelectedMarkerDefinitionProperty = DependencyProperty.Register("SelectedMarkerDefinition", typeof(Tuple<Guid, string>), typeof(ExternalCalculation), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The category only groups the property under "Custom" in a designer's property grid and
        /// has no runtime effect.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public List<Tuple<Guid, string>> PluginList
        {
            // Bindings, styles and markup call SetValue on the registered field directly and
            // bypass this wrapper, so logic added to these accessors would not run for them; use
            // property metadata callbacks instead.
            get => (List<Tuple<Guid, string>>)GetValue(PluginListProperty);
            set => SetValue(PluginListProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public Tuple<Guid, string> SelectedPlugin
        {
            get => (Tuple<Guid, string>)GetValue(SelectedPluginProperty);
            set => SetValue(SelectedPluginProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public string TextMessage
        {
            get => (string)GetValue(TextMessageProperty);
            set => SetValue(TextMessageProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public int ProgressValue
        {
            get => (int)GetValue(ProgressValueProperty);
            set => SetValue(ProgressValueProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<long, string>> MontageLines
        {
            get => (List<Tuple<long, string>>)GetValue(MontageLinesProperty);
            set => SetValue(MontageLinesProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsLineSelectionEnabled
        {
            get => (bool)GetValue(IsLineSelectionEnabledProperty);
            set => SetValue(IsLineSelectionEnabledProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionAllMontageLines
        {
            get => (bool)GetValue(IsOptionAllMontageLinesProperty);
            set => SetValue(IsOptionAllMontageLinesProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionSelectedLines
        {
            get => (bool)GetValue(IsOptionSelectedLinesProperty);
            set => SetValue(IsOptionSelectedLinesProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<long, string>> SelectedLines
        {
            get => (List<Tuple<long, string>>)GetValue(SelectedLinesProperty);
            set => SetValue(SelectedLinesProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get => (List<Tuple<Guid, string>>)GetValue(AllLineIntervalMarkerDefinitionsProperty);
            set => SetValue(AllLineIntervalMarkerDefinitionsProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsIntervalSelectionEnabled
        {
            get => (bool)GetValue(IsIntervalSelectionEnabledProperty);
            set => SetValue(IsIntervalSelectionEnabledProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionWholeTrace
        {
            get => (bool)GetValue(IsOptionWholeTraceProperty);
            set => SetValue(IsOptionWholeTraceProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionCurrentPage
        {
            get => (bool)GetValue(IsOptionCurrentPageProperty);
            set => SetValue(IsOptionCurrentPageProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionSelectedInterval
        {
            get => (bool)GetValue(IsOptionSelectedIntervalProperty);
            set => SetValue(IsOptionSelectedIntervalProperty, value);
        }

        [System.ComponentModel.Category("Custom")]
        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get => (Tuple<Guid, string>)GetValue(SelectedMarkerDefinitionProperty);
            set => SetValue(SelectedMarkerDefinitionProperty, value);
        }

        public ExternalCalculation()
        {
            // Loads the associated markup, which must happen before any element named in it is
            // used.
            InitializeComponent();
        }

        private void listLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedLines = listLines.SelectedItems.Cast<Tuple<long, string>>().ToList();
        }
    }
}
