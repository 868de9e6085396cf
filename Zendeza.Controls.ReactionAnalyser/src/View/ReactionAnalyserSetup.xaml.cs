/*
 * Shows a ReactionAnalyserSettings object in editors and writes each edit straight back into that
 * same object. Assigning Settings runs SetSettings, which loads the timing values, the trend type
 * and five rows of band values while disableEvents is set. Each editor's change handler then
 * stores the new value in Settings. Rows are matched by the index in the sender's Tag. The start
 * and stop handlers pull the other editor of their row along so that a band's start never ends up
 * above its stop. Validation rejects a null band name and turning off the last visible band.
 */
using Zendeza.Controls.ReactionAnalyser.Resources;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings.Objects;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace Zendeza.Controls.ReactionAnalyser.View
{
    ///<summary>
    /// Interaction logic for ReactionAnalyserSetup.xaml
    ///</summary>
    public partial class ReactionAnalyserSetup
    {
        #region DependencyProperties

        /// <summary>
        /// The callback runs each time a new Settings value is assigned and copies it into the
        /// editors. A null value leaves the editors showing whatever they held before.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            nameof(Settings), typeof(ReactionAnalyserSettings), typeof(ReactionAnalyserSetup),
            new PropertyMetadata(null, (d, e) => (d as ReactionAnalyserSetup).SetSettings(e.NewValue as ReactionAnalyserSettings)));

        [System.ComponentModel.Category("Custom")]
        public ReactionAnalyserSettings Settings
        {
            get => (ReactionAnalyserSettings)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        /// <summary>
        /// The restore button executes this command with a null parameter. While no command is
        /// bound, clicking the button does nothing.
        /// </summary>
        public static readonly DependencyProperty CommandRestoreDefaultValuesProperty = DependencyProperty.Register(
            nameof(CommandRestoreDefaultValues), typeof(System.Windows.Input.ICommand), typeof(ReactionAnalyserSetup),
            new PropertyMetadata(null));

        [System.ComponentModel.Category("Custom")]
        public System.Windows.Input.ICommand CommandRestoreDefaultValues
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandRestoreDefaultValuesProperty);
            set => SetValue(CommandRestoreDefaultValuesProperty, value);
        }
        #endregion DependencyProperties

        private const string separatorString = "; ";
        /// <summary>
        /// Set only while SetSettings fills the editors. The start and stop handlers then skip
        /// adjusting the other editor of their row, and the threshold handler skips writing back.
        /// </summary>
        private bool disableEvents = false;

        /// <summary>
        /// Supplies the validation error texts, looked up by key names taken from the resource
        /// class properties.
        /// </summary>
        readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public ReactionAnalyserSetup()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Every band array is read at indexes 0 to 4, so each needs at least five entries, or an
        /// IndexOutOfRangeException ends loading part way. Intervals are shown as decimal seconds;
        /// for example, a 1.5 second TimeSpan appears as 1.5.
        /// </summary>
        private void SetSettings(ReactionAnalyserSettings reactionAnalyserSettings)
        {
            if (reactionAnalyserSettings != null)
            {
                try
                {
                    // Set before any editor value changes, because the change handlers fire during
                    // these assignments and must see the flag.
                    disableEvents = true;

                    preAnalysisTime.Value = (decimal)reactionAnalyserSettings.PreAnalysisInterval.TotalSeconds;
                    postAnalysisTime.Value = (decimal)reactionAnalyserSettings.PostAnalysisInterval.TotalSeconds;
                    rejectTime.Value = (decimal)reactionAnalyserSettings.RejectInterval.TotalSeconds;
                    comboAlgorithm.SelectedItem = reactionAnalyserSettings.ReactionAnalysisTrendType;

                    checkVisible1.IsChecked = reactionAnalyserSettings.BandVisible[0];
                    checkVisible2.IsChecked = reactionAnalyserSettings.BandVisible[1];
                    checkVisible3.IsChecked = reactionAnalyserSettings.BandVisible[2];
                    checkVisible4.IsChecked = reactionAnalyserSettings.BandVisible[3];
                    checkVisible5.IsChecked = reactionAnalyserSettings.BandVisible[4];

                    textName1.Text = reactionAnalyserSettings.BandName[0];
                    textName2.Text = reactionAnalyserSettings.BandName[1];
                    textName3.Text = reactionAnalyserSettings.BandName[2];
                    textName4.Text = reactionAnalyserSettings.BandName[3];
                    textName5.Text = reactionAnalyserSettings.BandName[4];

                    bandStart1.Value = reactionAnalyserSettings.BandStart[0];
                    bandStart2.Value = reactionAnalyserSettings.BandStart[1];
                    bandStart3.Value = reactionAnalyserSettings.BandStart[2];
                    bandStart4.Value = reactionAnalyserSettings.BandStart[3];
                    bandStart5.Value = reactionAnalyserSettings.BandStart[4];

                    bandStop1.Value = reactionAnalyserSettings.BandStop[0];
                    bandStop2.Value = reactionAnalyserSettings.BandStop[1];
                    bandStop3.Value = reactionAnalyserSettings.BandStop[2];
                    bandStop4.Value = reactionAnalyserSettings.BandStop[3];
                    bandStop5.Value = reactionAnalyserSettings.BandStop[4];

                    bandThreshold1.Value = (decimal)reactionAnalyserSettings.BandThreshold[0];
                    bandThreshold2.Value = (decimal)reactionAnalyserSettings.BandThreshold[1];
                    bandThreshold3.Value = (decimal)reactionAnalyserSettings.BandThreshold[2];
                    bandThreshold4.Value = (decimal)reactionAnalyserSettings.BandThreshold[3];
                    bandThreshold5.Value = (decimal)reactionAnalyserSettings.BandThreshold[4];
                }
                finally
                {
                    // Cleared in finally so that a failed load cannot leave the editors' handlers
                    // muted.
                    disableEvents = false;
                }
            }
        }

        #region ControlsValueChanged
        private void preAnalysisTime_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Converts decimal seconds back to a TimeSpan; 2.5 becomes 00:00:02.5.
            Settings.PreAnalysisInterval = TimeSpan.FromSeconds((double)(decimal)e.NewValue);
        }

        private void rejectTime_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            Settings.RejectInterval = TimeSpan.FromSeconds((double)(decimal)e.NewValue);
        }

        private void postAnalysisTime_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            Settings.PostAnalysisInterval = TimeSpan.FromSeconds((double)(decimal)e.NewValue);
        }

        private void comboAlgorithm_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            Settings.ReactionAnalysisTrendType = (Services.Settings.Types.ReactionAnalysisTrendType)e.NewValue;
        }

        private void checkVisible_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // The Tag must be a string holding the zero-based band index; for example, "2" marks
            // the third row.
            int i = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
            Settings.BandVisible[i] = (bool)e.NewValue;
        }

        private void textName_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int i = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
            Settings.BandName[i] = (string)e.NewValue;
        }

        private void bandStart_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int index = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
            // The value is stored before the disableEvents check, so loading also writes each
            // value back into Settings.
            Settings.BandStart[index] = (decimal)e.NewValue;

            if (disableEvents)
            {
                return;
            }

            // The editors are named with one-based suffixes, so index 0 finds "bandStop1". The
            // search covers only the direct children of gridFrequencyBands.
            var ctrlBandStop = gridFrequencyBands.Children.OfType<System.Windows.Controls.Control>().ToList()
                .Find(c => c.Name == $"bandStop{index + 1}") as DevExpress.Xpf.Editors.SpinEdit;

            // Raises the stop to match the start; a start of 12 with a stop of 8 sets the stop to
            // 12. That assignment fires the stop handler, which stores 12 and finds that 12 > 12
            // is false, so the pair settles at once.
            if (ctrlBandStop.Value < Settings.BandStart[index])
            {
                ctrlBandStop.Value = Settings.BandStart[index];
            }
        }

        private void bandStop_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int index = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
            Settings.BandStop[index] = (decimal)e.NewValue;

            if (disableEvents)
            {
                return;
            }

            var ctrlBandStart = gridFrequencyBands.Children.OfType<System.Windows.Controls.Control>().ToList()
                .Find(c => c.Name == $"bandStart{index + 1}") as DevExpress.Xpf.Editors.SpinEdit;

            // Lowering a stop below its start pulls the start down to the same value.
            if (ctrlBandStart.Value > Settings.BandStop[index])
            {
                ctrlBandStart.Value = Settings.BandStop[index];
            }
        }

        private void bandThreshold_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (disableEvents)
            {
                return;
            }

            int i = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
            // The decimal-to-int cast truncates toward zero, so 3.7 is stored as 3.
            Settings.BandThreshold[i] = (int)(decimal)e.NewValue;
        }

        private void textName_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Only null is rejected; an empty string passes this check.
            if (e.Value is null)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = resMgr.GetString(nameof(ControlsReactionAnalyserResource.StrEnterName));
            }
        }

        private void buttonRestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            CommandRestoreDefaultValues?.Execute(null);
        }

        private void checkVisible_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Only unchecking is checked. Turning a band on is always allowed.
            if (!(bool)e.Value)
            {
                int index = int.Parse((string)(sender as System.Windows.Controls.Control).Tag);
                // The band's own entry is skipped, because the handler has not yet stored the new
                // value for it. With visibility {true,false,false,false,false}, unchecking index 0
                // leaves no band visible among the others, so the edit is rejected.
                if (Settings.BandVisible.Where((v, i) => i != index).All(x => !x))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString(nameof(ControlsReactionAnalyserResource.StrAtLeastOneBand));
                }
            }
        }
        #endregion ControlsValueChanged
    }
}
