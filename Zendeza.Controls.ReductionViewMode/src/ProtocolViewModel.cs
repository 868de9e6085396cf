/*
 * Wraps a reduction protocol for editing and keeps per-property validation errors. Property
 * setters write straight through to the model, mark the object modified, raise change
 * notifications and, for Name, re-run a non-empty check. Each model condition is wrapped in a
 * condition view model, and any change to that collection or to an item in it marks the protocol
 * modified and re-validates. The first error found among the conditions is surfaced under the
 * "Conditions" key. Commit pushes condition edits into the model and rebuilds the model's
 * condition list from the wrapped items.
 */
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Zendeza.Controls.Reduction.ViewModels
{
	public class ProtocolViewModel : Auditable, INotifyDataErrorInfo
	{
		/// <summary>
		/// Passed to the condition factory so that every wrapped condition receives the same
		/// definition list.
		/// </summary>
		public readonly List<EventMarkerDefinition> EventDefinitions;

		public ReductionProtocol Model { get; private set; }

		public AuditableCollection<ConditionViewModel> Conditions { get; private set; }

		#region Validation

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		public bool HasErrors
		{
			get
			{
				// True if the protocol has errors of its own or if any condition reports errors,
				// so a condition error counts even before Validate has copied it under
				// "Conditions".
				return _errorsByPropertyName.Any() || Conditions.Any(c => c.HasErrors);
			}
		}
		/// <summary>
		/// Maps each property name to its distinct error messages; a key exists only while that
		/// property has at least one error.
		/// </summary>
		private readonly Dictionary<string, List<string>> _errorsByPropertyName = new Dictionary<string, List<string>>();

		private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

		#endregion

		#region Constructors

		public ProtocolViewModel(ReductionProtocol model, List<EventMarkerDefinition> definitions)
		{
			Model = model;
			EventDefinitions = definitions;

			// Each model condition is wrapped through the factory, so the collection holds view
			// models rather than the model objects.
			Conditions = new AuditableCollection<ConditionViewModel>(model.Conditions.Select(c => ConditionViewModel.CreateViewModel(c, EventDefinitions)));
			// Adding or removing a condition, and editing a property inside one, both lead to
			// Modified and Validate.
			Conditions.CollectionChanged += Conditions_CollectionChanged;
			Conditions.PropertyChanged += Conditions_PropertyChanged;
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get
			{
				return Model.Name;
			}

			set
			{
				if (Model.Name != value)
				{
					// Modified runs before the new value is stored; the other setters call it
					// after notifying.
					Modified();
					Model.Name = value;

					// Inside the setter the caller member name is "Name", so only the Name errors
					// are cleared and re-added.
					ClearErrors();
					if (string.IsNullOrWhiteSpace(Name))
					{
						AddError(resMgr.GetString("StrErrorNameNotSet"));
					}

					NotifyPropertyChanged("Name");
				}
			}
		}

		public string StartNote
		{
			get
			{
				return Model.StartNote;
			}

			set
			{
				if (Model.StartNote != value)
				{
					Model.StartNote = value;
					NotifyPropertyChanged("StartNote");
					Modified();
				}
			}
		}

		public string EndNote
		{
			get
			{
				return Model.EndNote;
			}

			set
			{
				if (Model.EndNote != value)
				{
					Model.EndNote = value;
					NotifyPropertyChanged("EndNote");
					Modified();
				}
			}
		}

		public SettingScopes Source
		{
			get
			{
				return Model.Source;
			}
		}

		public bool Combine
		{
			get
			{
				return Model.Combine;
			}

			set
			{
				if (Model.Combine != value)
				{
					Model.Combine = value;
					NotifyPropertyChanged("Combine");
					Modified();
				}
			}
		}

		public ExamDateTimeModes ExamDateTimeMode
		{
			get
			{
				return Model.ExamDateTimeMode;
			}

			set
			{
				if (Model.ExamDateTimeMode != value)
				{
					Model.ExamDateTimeMode = value;
					NotifyPropertyChanged("ExamDateTimeMode");
					Modified();
				}
			}
		}

		public ExamCommentModes ExamCommentMode
		{
			get
			{
				return Model.ExamCommentMode;
			}

			set
			{
				if (Model.ExamCommentMode != value)
				{
					Model.ExamCommentMode = value;
					NotifyPropertyChanged("ExamCommentMode");
					Modified();
				}
			}
		}

		#endregion

		#region Public Methods

		public IEnumerable GetErrors(string propertyName)
		{
			if (propertyName == null)
			{
				// A null name returns every message from every key as one flat list; an unknown
				// name returns null rather than an empty list.
				return _errorsByPropertyName.SelectMany(s => s.Value).ToList();
			}

			if (_errorsByPropertyName.ContainsKey(propertyName))
			{
				return _errorsByPropertyName[propertyName].ToList();
			}

			return null;
		}

		public void Commit()
		{
			// Conditions are committed first; the model list is then rebuilt from their models, so
			// added or removed conditions reach the protocol model.
			Conditions.Commit();
			Model.Conditions = new List<ReductionCondition>(Conditions.Select(c => c.Model));
		}

		#endregion

		#region Private Methods

		internal virtual void AddError(string error, [CallerMemberName] string propertyName = null)
		{
			// The list for a property is created on first use.
			if (!_errorsByPropertyName.ContainsKey(propertyName))
			{
				_errorsByPropertyName[propertyName] = new List<string>();
			}

			// A duplicate message is ignored and raises no event, so repeated validation does not
			// grow the list.
			if (!_errorsByPropertyName[propertyName].Contains(error))
			{
				_errorsByPropertyName[propertyName].Add(error);
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
			}
		}

		internal virtual void ClearErrors([CallerMemberName] string propertyName = null)
		{
			// ErrorsChanged is raised only when the property actually had errors.
			if (_errorsByPropertyName.ContainsKey(propertyName))
			{
				_errorsByPropertyName.Remove(propertyName);
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Event Handlers

		private void Conditions_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Modified();
			Validate();
		}

		private void Conditions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Modified();
			Validate();
		}

		#endregion

		private void Validate()
		{
			// Only the first message of the first invalid condition is kept, so with two invalid
			// conditions the protocol shows one error, from the earlier one.
			ClearErrors("Conditions");

			ConditionViewModel invalidCondition = Conditions.FirstOrDefault(c => c.HasErrors);
			if (invalidCondition != null)
			{
				string error = ((invalidCondition.GetErrors(null) as List<string>).First());
				AddError(error, "Conditions");
			}
		}
	}
}
