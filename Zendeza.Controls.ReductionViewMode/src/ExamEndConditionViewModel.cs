/*
 * Exposes the Before offset of an ExamEndCondition for editing, and marks it with an error
 * whenever the value is zero or negative.
 */
using System;
using System.Text;
using DevExpress.Mvvm;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction.ViewModels
{
    public class ExamEndConditionViewModel : ConditionViewModel
    {
        public ExamEndConditionViewModel(ReductionCondition model)
            : base(model)
        { }

        public TimeSpan Before
        {
            get { return (this.Model as ExamEndCondition).Before; }

            set
            {
                if ((this.Model as ExamEndCondition).Before != value)
                {
                    Modified();
                    (this.Model as ExamEndCondition).Before = value;
                    // The error is rebuilt on every change, so moving the value back above zero
                    // removes the old message. An invalid value is still written to the model.
                    ClearErrors(nameof(Before));
                    if(Before <= TimeSpan.Zero)
                        AddError(this.resMgr.GetString("StrErrorBeforeZeroOrLess"), nameof(Before));
                    NotifyPropertyChanged(nameof(Before));
                }
            }
        }
    }
}
