/*
 * Edits a start-text/end-text condition through typed properties that write straight to the model,
 * re-validate and notify. Unlike the single-text condition, the Before and After bounds are
 * checked only for being non-negative, each on its own; no rule ties their sum, so zero for both
 * passes. Each text must be non-blank, and in Advanced mode each must compile as a regular
 * expression. Start and end text are checked separately, so both can carry errors at the same
 * time.
 */
using Zendeza.Infrastructure.Reduction.Conditions;
using System;
using System.Text.RegularExpressions;

namespace Zendeza.Controls.Reduction.ViewModels
{
	public class TextToTextConditionViewModel : ConditionViewModel
	{
		#region Constructors

		public TextToTextConditionViewModel(ReductionCondition model) : base(model) { }

		#endregion

		#region Public Properties

		public string StartText
		{
			get
			{
				return (Model as TextToTextCondition).StartText;
			}

			set
			{
				if ((Model as TextToTextCondition).StartText != value)
				{
					Modified();
					(Model as TextToTextCondition).StartText = value;
					Validate();
					NotifyPropertyChanged("StartText");
				}
			}
		}

		public string EndText
		{
			get
			{
				return (Model as TextToTextCondition).EndText;
			}

			set
			{
				if ((Model as TextToTextCondition).EndText != value)
				{
					Modified();
					(Model as TextToTextCondition).EndText = value;
					Validate();
					NotifyPropertyChanged("EndText");
				}
			}
		}

		public TextMatchModes MatchMode
		{
			get
			{
				return (Model as TextToTextCondition).MatchMode;
			}

			set
			{
				if ((Model as TextToTextCondition).MatchMode != value)
				{
					Modified();
					(Model as TextToTextCondition).MatchMode = value;
					Validate();
					NotifyPropertyChanged("MatchMode");
				}
			}
		}

		public TimeSpan Before
		{
			get
			{
				return (Model as TextToTextCondition).Before;
			}

			set
			{
				if ((Model as TextToTextCondition).Before != value)
				{
					Modified();
					(Model as TextToTextCondition).Before = value;
					Validate();
					// Only Before is notified, since no validation rule links it to After.
					NotifyPropertyChanged("Before");
				}
			}
		}

		public TimeSpan After
		{
			get
			{
				return (Model as TextToTextCondition).After;
			}

			set
			{
				if ((Model as TextToTextCondition).After != value)
				{
					Modified();
					(Model as TextToTextCondition).After = value;
					Validate();
					// Only After is notified, since no validation rule links it to Before.
					NotifyPropertyChanged("After");
				}
			}
		}

		#endregion

		#region Private Methods

		private void Validate()
		{
			ClearErrors("After");
			if (After < TimeSpan.Zero)
			{
				AddError(resMgr.GetString("StrErrorAfterLessThanZero"), "After");
			}

			ClearErrors("Before");
			if (Before < TimeSpan.Zero)
			{
				AddError(resMgr.GetString("StrErrorBeforeLessThanZero"), "Before");
			}

			ClearErrors("StartText");
			// The else-if skips the regex check for blank start text but still lets the end text
			// be validated.
			if (string.IsNullOrWhiteSpace(StartText))
			{
				AddError(resMgr.GetString("StrErrorStartTextNotSet"), "StartText");
			}
			else if (MatchMode == TextMatchModes.Advanced)
			{
				try
				{
					// An empty-input match only forces the pattern to compile; a parse error
					// becomes a StartText error carrying the exception message.
					Match m = Regex.Match("", StartText);
				}
				catch (Exception ex)
				{
					AddError(string.Format(
						resMgr.GetString("StrErrorRegExPatternInvalid"),
						ex.Message),
						"StartText");
				}
			}


			ClearErrors("EndText");
			if (string.IsNullOrWhiteSpace(EndText))
			{
				AddError(resMgr.GetString("StrErrorEndTextNotSet"), "EndText");
				// This return leaves nothing else to check, as EndText is the last field
				// validated.
				return;
			}

			if (MatchMode == TextMatchModes.Advanced)
			{
				try
				{
					// Same compile check as for the start text, with the error recorded under
					// EndText.
					Match m = Regex.Match("", EndText);
				}
				catch (Exception ex)
				{
					AddError(string.Format(
						resMgr.GetString("StrErrorRegExPatternInvalid"),
						ex.Message), 
						"EndText");
				}
			}
		}

		#endregion
	}
}
