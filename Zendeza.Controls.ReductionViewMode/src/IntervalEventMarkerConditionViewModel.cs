/*
 * Edits an IntervalEventMarkerCondition: which interval-type event marker definition it uses, and
 * the Before and After margins around it. Only DefinitionID is stored on the model. Definition and
 * DefinitionColor are looked up from the supplied list each time they are read. Before and After
 * are validated independently of each other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.Mvvm;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.Reduction.Conditions;
using System.Windows.Media;

namespace Zendeza.Controls.Reduction.ViewModels
{
    public class IntervalEventMarkerConditionViewModel : ConditionViewModel
    {
        /// <summary>
        /// The lookup list for Definition. It must not be null, because the getter searches it
        /// directly.
        /// </summary>
        public List<EventMarkerDefinition> Definitions { get; private set; }

        public IntervalEventMarkerConditionViewModel(ReductionCondition model, List<EventMarkerDefinition> definitions)
            : base(model)
        {
            this.Definitions = definitions;
            // Definition is null when the stored ID is empty or matches no entry in the list. In
            // either case the first interval definition is chosen. If none exists and the old ID
            // was set, the ID is cleared and a missing-definition error is recorded.
            if (Definition == null)
                Definition = Definitions.Find(e => e.DurationType == Domain.Types.EventMarkerDurationType.Interval);

        }

        public EventMarkerDefinition Definition
        {
            get { return Definitions.Find(d => d.ID == this.DefinitionID); }

            set
            {
                // Errors are reset on every assignment. Setting null while the ID is already empty
                // therefore leaves no error.
                ClearErrors(nameof(Definition));
                if (value == null
                    && this.DefinitionID != Guid.Empty)
                {
                    this.DefinitionID = Guid.Empty;
                    AddError(this.resMgr.GetString("StrErrorDefinitionNotSet"), nameof(Definition));
                    NotifyPropertyChanged(nameof(Definition));
                }
                else if (value != null
                        && this.DefinitionID == Guid.Empty)
                {
                    this.DefinitionID = value.ID;
                    NotifyPropertyChanged(nameof(Definition));
                }
                else if (value != null && value.ID != DefinitionID)
                {
                    this.DefinitionID = value.ID;
                    NotifyPropertyChanged(nameof(Definition));
                }
            }
        }

        public Color DefinitionColor
        {
            get
            {
                // Unpacks the packed colour from the high byte down as alpha, red, green, blue.
                // For example, 0x80FF0000 gives half-transparent red. Blue is returned when no
                // definition, setting or colour is present.
                var color = Definition?.UserSetting?.GraphicArgbColor;
                if (color.HasValue)

                    return Color.FromArgb((byte)((color >> 24) & 0xFF),
                                          (byte)((color >> 16) & 0xFF),
                                          (byte)((color >> 8) & 0xFF),
                                          (byte)((color >> 0) & 0xFF));
                else
                    return Colors.Blue;
            }
        }

        public Guid DefinitionID
        {
            get { return (this.Model as IntervalEventMarkerCondition).DefinitionID; }

            set
            {
                if ((this.Model as IntervalEventMarkerCondition).DefinitionID != value)
                {
                    Modified();
                    (this.Model as IntervalEventMarkerCondition).DefinitionID = value;
                    NotifyPropertyChanged(nameof(DefinitionID));
                    // The colour is derived from this ID, so its binding has to refresh too.
                    NotifyPropertyChanged(nameof(DefinitionColor));
                }
            }
        }

        public TimeSpan Before
        {
            get { return (this.Model as IntervalEventMarkerCondition).Before; }

            set
            {
                if ((this.Model as IntervalEventMarkerCondition).Before != value)
                {
                    Modified();
                    (this.Model as IntervalEventMarkerCondition).Before = value;
                    ClearErrors(nameof(Before));
                    // Only a negative value adds an error. Zero is accepted.
                    if (Before < TimeSpan.Zero)
                        AddError(this.resMgr.GetString("StrErrorBeforeZeroOrLess"), nameof(Before));
                    NotifyPropertyChanged(nameof(Before));
                }
            }
        }

        public TimeSpan After
        {
            get { return (this.Model as IntervalEventMarkerCondition).After; }

            set
            {
                if ((this.Model as IntervalEventMarkerCondition).After != value)
                {
                    Modified();
                    (this.Model as IntervalEventMarkerCondition).After = value;
                    ClearErrors(nameof(After));
                    // As with Before, zero passes and only a negative value is flagged.
                    if (After < TimeSpan.Zero)
                        AddError(this.resMgr.GetString("StrErrorAfterZeroOrLess"), nameof(After));
                    NotifyPropertyChanged(nameof(After));
                }
            }
        }
    }
}
