/*
 * Edits an InstantEventMarkerCondition: which event marker definition it uses, and the Before and
 * After window around it. The chosen definition is stored only as DefinitionID on the model.
 * Definition and DefinitionColor are looked up from the supplied definition list each time they
 * are read. Before and After share one Validate step, because the rule on their sum ties the two
 * fields together.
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
    public class InstantEventMarkerConditionViewModel : ConditionViewModel
    {
        /// <summary>
        /// The lookup list for Definition. It must not be null, because the getter searches it
        /// directly.
        /// </summary>
        public List<EventMarkerDefinition> Definitions { get; private set; }

        public InstantEventMarkerConditionViewModel(ReductionCondition model, List<EventMarkerDefinition> definitions)
            : base(model)
        {
            this.Definitions = definitions;
            // Definition is also null when the model's ID matches no entry in the list. The first
            // zero-duration definition is then chosen. If none exists and the old ID was not
            // empty, the setter clears the ID and records a missing-definition error.
            if (Definition == null)
                Definition = Definitions.Find(e => e.DurationType == Domain.Types.EventMarkerDurationType.ZeroDuration);

        }

        public EventMarkerDefinition Definition
        {
            get { return Definitions.Find(d => d.ID == this.DefinitionID); }

            set
            {
                // Errors are cleared on every assignment. Setting null while the ID is already
                // empty therefore leaves no error.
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
                // GraphicArgbColor is unpacked one byte at a time: alpha, red, green, blue from
                // the high byte down. For example, 0xFF336699 gives A=255, R=0x33, G=0x66, B=0x99.
                // Blue is used when there is no definition, setting or colour.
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
            get { return (this.Model as InstantEventMarkerCondition).DefinitionID; }

            set
            {
                if ((this.Model as InstantEventMarkerCondition).DefinitionID != value)
                {
                    Modified();
                    (this.Model as InstantEventMarkerCondition).DefinitionID = value;
                    NotifyPropertyChanged(nameof(DefinitionID));
                    // The colour comes from the definition found by this ID, so it has to be
                    // refreshed with it.
                    NotifyPropertyChanged(nameof(DefinitionColor));
                }
            }
        }

        public TimeSpan Before
        {
            get { return (this.Model as InstantEventMarkerCondition).Before; }

            set
            {
                if ((this.Model as InstantEventMarkerCondition).Before != value)
                {
                    Modified();
                    (this.Model as InstantEventMarkerCondition).Before = value;
                    Validate();
                    NotifyPropertyChanged(nameof(Before));
                    // Validate can change the errors on After as well, so both properties are
                    // announced.
                    NotifyPropertyChanged(nameof(After));
                }
            }
        }

        public TimeSpan After
        {
            get { return (this.Model as InstantEventMarkerCondition).After; }

            set
            {
                if ((this.Model as InstantEventMarkerCondition).After != value)
                {
                    Modified();
                    (this.Model as InstantEventMarkerCondition).After = value;
                    Validate();
                    NotifyPropertyChanged(nameof(After));
                    NotifyPropertyChanged(nameof(Before));
                }
            }
        }

        /// <summary>
        /// A valid window has a positive sum and no negative part. For example, Before -5s and
        /// After 10s gives a sum of 5s, so only Before gets the below-zero message. Before -10s and
        /// After 5s gives a sum of -5s, so both properties get the sum message and Before also gets
        /// its own.
        /// </summary>
        void Validate()
        {
            ClearErrors(nameof(After));
            ClearErrors(nameof(Before));
            if (Before + After <= TimeSpan.Zero)
            {
                AddError(this.resMgr.GetString("StrErrorBeforeAfterZeroOrLess"), nameof(After));
                AddError(this.resMgr.GetString("StrErrorBeforeAfterZeroOrLess"), nameof(Before));
            }
            if (After < TimeSpan.Zero)
                AddError(this.resMgr.GetString("StrErrorAfterLessThanZero"), nameof(After));

            if (Before < TimeSpan.Zero)
                AddError(this.resMgr.GetString("StrErrorBeforeLessThanZero"), nameof(Before));
        }
    }
}
