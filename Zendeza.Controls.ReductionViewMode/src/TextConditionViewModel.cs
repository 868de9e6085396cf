/*
 * Edits a text condition through typed properties that write straight to the model, then validate
 * and notify. Validation checks that Before and After are each non-negative and that their sum is
 * positive. It also requires non-blank text and, in Advanced mode, a pattern that compiles as a
 * regular expression.
 */
using Zendeza.Infrastructure.Reduction.Conditions;
using System;
using System.Text.RegularExpressions;

namespace Zendeza.Controls.Reduction.ViewModels
{
	public class TextConditionViewModel : ConditionViewModel
	{
		#region Constructors

		public TextConditionViewModel(ReductionCondition model) : base(model) { }

		#endregion

		#region Public Properties

		public string Text
		{
			get
			{
				return (Model as TextCondition).Text;
			}

			set
			{
				if ((Model as TextCondition).Text != value)
				{
					Modified();
					(Model as TextCondition).Text = value;
					Validate();
					NotifyPropertyChanged("Text");
				}
			}
		}

		public TextMatchModes MatchMode
		{
			get
			{
				return (Model as TextCondition).MatchMode;
			}

			set
			{
				if ((Model as TextCondition).MatchMode != value)
				{
					Modified();
					(Model as TextCondition).MatchMode = value;
					Validate();
					NotifyPropertyChanged("MatchMode");
				}
			}
		}

		public TimeSpan Before
		{
			get
			{
				return (Model as TextCondition).Before;
			}

			set
			{
				if ((Model as TextCondition).Before != value)
				{
					Modified();
					(Model as TextCondition).Before = value;
					Validate();
					NotifyPropertyChanged("Before");
					// After is notified too because the sum rule puts its error state in step with
					// Before.
					NotifyPropertyChanged("After");
				}
			}
		}

		public TimeSpan After
		{
			get
			{
				return (Model as TextCondition).After;
			}

			set
			{
				if ((Model as TextCondition).After != value)
				{
					Modified();
					(Model as TextCondition).After = value;
					Validate();
					NotifyPropertyChanged("After");
					// Before is notified too because the sum rule puts its error state in step
					// with After.
					NotifyPropertyChanged("Before");
				}
			}
		}

		#endregion

		#region Private Methods

		private void Validate()
		{
			ClearErrors("After");
			ClearErrors("Before");
			// The sum rule puts one shared message on both fields; for example, Before -5 s and
			// After 3 s sum to -2 s, so both fields get it and Before also gets the negative
			// message.
			if ((Before + After) <= TimeSpan.Zero)
			{
				AddError(resMgr.GetString("StrErrorBeforeAfterZeroOrLess"), "After");
				AddError(resMgr.GetString("StrErrorBeforeAfterZeroOrLess"), "Before");
			}
			if (After < TimeSpan.Zero)
			{
				AddError(resMgr.GetString("StrErrorAfterLessThanZero"), "After");
			}
			if (Before < TimeSpan.Zero)
			{
				AddError(resMgr.GetString("StrErrorBeforeLessThanZero"), "Before");
			}

			ClearErrors("Text");
			if (string.IsNullOrWhiteSpace(Text))
			{
				AddError(resMgr.GetString("StrErrorTextNotSet"), "Text");
				// With blank text the regex check is skipped, so only the "not set" message is
				// shown.
				return;
			}

			if (MatchMode == TextMatchModes.Advanced)
			{
				try
				{
					// Matching against an empty string compiles the pattern; an invalid pattern
					// throws and its message fills the localized format.
					Match m = Regex.Match("", Text);
				}
				catch (Exception ex)
				{
					AddError(string.Format(
						resMgr.GetString("StrErrorRegExPatternInvalid"),
						ex.Message),
						"Text");
				}
			}
		}

		#endregion
	}
}
