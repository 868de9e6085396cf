using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction.ViewModels
{
    /// <summary>
    /// View model to represent the condition that selects all.
    /// </summary>
    public class AllConditionViewModel : ConditionViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="model">The model to use.</param>
        public AllConditionViewModel(ReductionCondition model)
            :base (model)
        {
            
        }
    }
}
