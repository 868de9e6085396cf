/*
 * Exposes the After offset of an ExamStartCondition for editing, and marks it with an error
 * whenever the value is zero or negative.
 */
using System;
using System.Text;
using DevExpress.Mvvm;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction.ViewModels
{
    public class ExamStartConditionViewModel : ConditionViewModel
    {
        public ExamStartConditionViewModel(ReductionCondition model) 
            : base(model)
        { }

        public TimeSpan After
        {
            get { return (this.Model as ExamStartCondition).After; }

            set
            {
                if ((this.Model as ExamStartCondition).After != value)
                {
                    Modified();
                    (this.Model as ExamStartCondition).After = value;
                    // The error is rebuilt on every change, so a later positive value removes the
                    // message. A zero or negative value is still stored in the model.
                    ClearErrors(nameof(After));
                    if(After <= TimeSpan.Zero)
                        AddError(this.resMgr.GetString("StrErrorAfterZeroOrLess"), nameof(After));
                    NotifyPropertyChanged(nameof(After));
                }
            }
        }
    }
}
