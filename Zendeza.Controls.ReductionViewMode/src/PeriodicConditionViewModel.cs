/*
 * Exposes the Duration and Interval of a PeriodicCondition for editing. Either setter re-checks
 * both values together, because each rule compares one against the other.
 */
using System;
using System.Text;
using DevExpress.Mvvm;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction.ViewModels
{
    public class PeriodicConditionViewModel : ConditionViewModel
    {
        public PeriodicConditionViewModel(ReductionCondition model)
            : base(model)
        {

        }

        public TimeSpan Duration
        {
            get {return (this.Model as PeriodicCondition).Duration; }

            set
            {
                if ((this.Model as PeriodicCondition).Duration != value)
                {
                    Modified();
                    (this.Model as PeriodicCondition).Duration = value;
                    // Validate can change the errors on Interval too, so both properties are
                    // announced.
                    Validate();
                    NotifyPropertyChanged(nameof(Duration));
                    NotifyPropertyChanged(nameof(Interval));
                }
            }
        }

        public TimeSpan Interval
        {
            get { return (this.Model as PeriodicCondition).Interval; }

            set
            {
                if ((this.Model as PeriodicCondition).Interval != value)
                {
                    Modified();
                    (this.Model as PeriodicCondition).Interval = value;
                    Validate();
                    NotifyPropertyChanged(nameof(Interval));
                    NotifyPropertyChanged(nameof(Duration));
                }
            }
        }

        /// <summary>
        /// Both values must be positive, and Duration must be strictly shorter than Interval. For
        /// example, Duration 10s with Interval 10s gives Duration the equal-or-larger message and
        /// Interval the equal-or-smaller message. Duration 0 with Interval 5s gives only the
        /// zero-or-less message on Duration.
        /// </summary>
        void Validate()
        {
            ClearErrors(nameof(Duration));
            ClearErrors(nameof(Interval));
            if (Duration <= TimeSpan.Zero)
                AddError(this.resMgr.GetString("StrErrorDurationZeroOrLess"), nameof(Duration));

            if (Duration >= Interval)
                AddError(this.resMgr.GetString("StrErrorDurationEqualOrLargerInterval"), nameof(Duration));


            if (Interval <= TimeSpan.Zero)
                AddError(this.resMgr.GetString("StrErrorIntervalZeroOrLess"), nameof(Interval));


            if (Interval <= Duration)
                AddError(this.resMgr.GetString("StrErrorIntervalEqualOrSmallerDuration"), nameof(Interval));

        }
    }
}
