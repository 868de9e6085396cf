/*
 * Lets the user pick the span of a recording to export through dependency properties, most of
 * which bind two-way by default so that changes made here reach the bound source. When the list of
 * marker definitions changes, CheckIntervalOption enables or disables the interval option and
 * keeps Mode and SelectedMarkerDefinition consistent with that list. When the section list or the
 * selection changes, CheckSectionsOption enables or disables the sections option and fills an
 * empty selection. The text shown in the sections combo comes from a shared helper, which is
 * passed the resource string StrAllSections.
 */
using DevExpress.Xpf.Editors;
using Zendeza.Controls.Core.InternalHelpers;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Interaction logic for IntervalSelector.xaml
    /// </summary>
    public partial class IntervalSelector
    {
        readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// Unlike the selection properties, this list is not two-way by default, but each change
        /// re-runs CheckIntervalOption, which can reset Mode and SelectedMarkerDefinition.
        /// </summary>
        public static readonly DependencyProperty AllLineIntervalMarkerDefinitionsProperty =
            DependencyProperty.Register("AllLineIntervalMarkerDefinitions",
            typeof(List<Tuple<Guid, string>>),
            typeof(IntervalSelector),
            new PropertyMetadata(null, (d, e) =>
            {
                var intervalSelector = d as IntervalSelector;
                intervalSelector.CheckIntervalOption();
            }));

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get => (List<Tuple<Guid, string>>)GetValue(AllLineIntervalMarkerDefinitionsProperty);
            set => SetValue(AllLineIntervalMarkerDefinitionsProperty, value);
        }

        /// <summary>
        /// Defaults to All. CheckIntervalOption may reset it to All, and that change flows back to
        /// a two-way binding.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode",
            typeof(ExportIntervalModes),
            typeof(IntervalSelector),
            new FrameworkPropertyMetadata(ExportIntervalModes.All, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public ExportIntervalModes Mode
        {
            get => (ExportIntervalModes)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        /// <summary>
        /// Marker definitions are matched only by their Guid, Item1, so a definition with the same
        /// id but different text still counts as present.
        /// </summary>
        public static readonly DependencyProperty SelectedMarkerDefinitionProperty =
            DependencyProperty.Register("SelectedMarkerDefinition",
            typeof(Tuple<Guid, string>),
            typeof(IntervalSelector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get => (Tuple<Guid, string>)GetValue(SelectedMarkerDefinitionProperty);
            set => SetValue(SelectedMarkerDefinitionProperty, value);
        }

        public static readonly DependencyProperty ShowMarkerOptionProperty =
            DependencyProperty.Register("ShowMarkerOption",
            typeof(bool),
            typeof(IntervalSelector),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public bool ShowMarkerOption
        {
            get => (bool)GetValue(ShowMarkerOptionProperty);
            set => SetValue(ShowMarkerOptionProperty, value);
        }

        /// <summary>
        /// Each section is a name and two DateTime values. Replacing the list re-runs
        /// CheckSectionsOption.
        /// </summary>
        public static readonly DependencyProperty AllSectionsProperty =
            DependencyProperty.Register("AllSections",
            typeof(List<Tuple<string /* section name */, DateTime, DateTime>>),
            typeof(IntervalSelector),
            new PropertyMetadata(null, (d, e) =>
            {
                var intervalSelector = d as IntervalSelector;
                intervalSelector.CheckSectionsOption();
            }));

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<string /* section name */, DateTime, DateTime>> AllSections
        {
            get => (List<Tuple<string, DateTime, DateTime>>)GetValue(AllSectionsProperty);
            set => SetValue(AllSectionsProperty, value);
        }

        /// <summary>
        /// A change also re-runs CheckSectionsOption, so setting this to null or an empty list
        /// while at least two sections exist refills it with AllSections.
        /// </summary>
        public static readonly DependencyProperty SelectedSectionsProperty =
            DependencyProperty.Register("SelectedSections",
            typeof(List<Tuple<string /* section name */, DateTime, DateTime>>),
            typeof(IntervalSelector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var intervalSelector = d as IntervalSelector;
                intervalSelector.CheckSectionsOption();
            }));

        [System.ComponentModel.Category("Custom")]
        public List<Tuple<string /* section name */, DateTime, DateTime>> SelectedSections
        {
            get => (List<Tuple<string, DateTime, DateTime>>)GetValue(SelectedSectionsProperty);
            set => SetValue(SelectedSectionsProperty, value);
        }

        public static readonly DependencyProperty ShowSectionsOptionProperty =
            DependencyProperty.Register("ShowSectionsOption",
            typeof(bool),
            typeof(IntervalSelector),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public bool ShowSectionsOption
        {
            get => (bool)GetValue(ShowSectionsOptionProperty);
            set => SetValue(ShowSectionsOptionProperty, value);
        }

        public IntervalSelector()
        {
            this.InitializeComponent();
        }

        void CheckIntervalOption()
        {
            // With no marker definitions, the interval option is disabled and Mode falls back to
            // All, so MarkersInterval cannot remain selected without a marker to define it.
            if (AllLineIntervalMarkerDefinitions == null || AllLineIntervalMarkerDefinitions.Count == 0)
            {
                this.optionSelectedInterval.IsEnabled = false;
                this.Mode = ExportIntervalModes.All;
                return;
            }

            this.optionSelectedInterval.IsEnabled = true;

            // A missing selection defaults to the first definition, and Mode is left unchanged in
            // that case.
            if (this.SelectedMarkerDefinition == null)
            {
                this.SelectedMarkerDefinition = this.AllLineIntervalMarkerDefinitions.First();
            }
            else if (this.Mode == ExportIntervalModes.MarkersInterval && this.AllLineIntervalMarkerDefinitions.Find(m => m.Item1 == this.SelectedMarkerDefinition.Item1) == null)
            {
                // Reached only when Mode is MarkersInterval and the selected id is missing from
                // the new list. For example, with definitions A and B and C selected, Mode drops
                // to All and the selection moves to A.
                this.Mode = ExportIntervalModes.All;
                this.SelectedMarkerDefinition = this.AllLineIntervalMarkerDefinitions.First();
            }
        }

        void CheckSectionsOption()
        {
            // With zero or one section, the option is only disabled. Unlike the interval check,
            // Mode and SelectedSections are not changed here.
            if (this.AllSections == null || this.AllSections.Count <= 1)
            {
                this.optionSelectedSections.IsEnabled = false;
            }
            else
            {
                this.optionSelectedSections.IsEnabled = true;

                if (this.SelectedSections == null || this.SelectedSections.Count == 0)
                {
                    // Assigns the AllSections list instance itself, so every section starts out
                    // selected. Setting the property re-enters this method through its callback,
                    // and that nested call finds a non-empty selection and stops.
                    this.SelectedSections = this.AllSections;
                }
            }
        }

        /// <summary>
        /// Display text is left to the checked-combo helper, which receives the localized
        /// StrAllSections text along with the event arguments.
        /// </summary>
        private void comboSelectedSections_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            (sender as ComboBoxEdit).ManageCheckedComboCustomDisplayText(e, this.resMgr.GetString("StrAllSections"));
        }
    }
}
