/*
 * Wraps a ReductionCondition model so a view can bind to it, and keeps per-property validation
 * messages that back INotifyDataErrorInfo. Subclasses expose typed model fields through setters
 * that call Modified, then rebuild their errors with ClearErrors and AddError, then raise change
 * notifications. The error dictionary is the state shared by GetErrors, HasErrors and
 * ErrorsChanged. CreateViewModel picks the subclass for a given model, and Name picks a localized
 * caption. Both test the model type in the same order, and the first test that matches wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction.ViewModels
{
    public abstract class ConditionViewModel : Auditable, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        ReductionCondition model;
        /// <summary>
        /// Maps a property name to its messages. An entry is only created by AddError, which always
        /// adds a message to it, and ClearErrors removes the whole entry, so no entry is ever left
        /// empty.
        /// </summary>
        readonly Dictionary<string, List<string>> _errorsByPropertyName = new Dictionary<string, List<string>>();

        /// <summary>
        /// Localized caption and error strings are read through GetString from the resources of the
        /// assembly that holds this class.
        /// </summary>
        internal readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public ConditionViewModel(ReductionCondition model)
        {
            this.Model = model;
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null name returns every message of every property as one flattened list. A name
            // with no entry, including an empty string unless it was used as a key, returns null
            // rather than an empty list.
            if (propertyName == null)
                return _errorsByPropertyName.SelectMany(s => s.Value).ToList();

            else if (_errorsByPropertyName.ContainsKey(propertyName))
                return _errorsByPropertyName[propertyName].ToList();

            return null;
        }

        /// <summary>
        /// Any key present means at least one message, because entries are removed rather than
        /// emptied.
        /// </summary>
        public bool HasErrors => _errorsByPropertyName.Any();

        /// <summary> Raised when the errors on a property change. </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The property name defaults to the calling member. Validation helpers pass it explicitly
        /// because they run outside the property's own setter. A message already recorded for that
        /// property is ignored and raises no event.
        /// </summary>
        internal virtual void AddError(string error, [CallerMemberName] string propertyName = null)
        {
            if (!_errorsByPropertyName.ContainsKey(propertyName))
                _errorsByPropertyName[propertyName] = new List<string>();

            if (!_errorsByPropertyName[propertyName].Contains(error))
            {
                _errorsByPropertyName[propertyName].Add(error);
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Drops every message for the property at once. ErrorsChanged fires only if the property
        /// had messages, so clearing a valid property is silent.
        /// </summary>
        internal virtual void ClearErrors([CallerMemberName] string propertyName = null)
        {
            if (_errorsByPropertyName.ContainsKey(propertyName))
            {
                _errorsByPropertyName.Remove(propertyName);
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        public ReductionCondition Model
        {
            get { return model; }
            // Passing an empty name follows the INotifyPropertyChanged convention of refreshing
            // every binding, since all derived properties read from the new model.
            set { model = value; NotifyPropertyChanged(""); }
        }

        public ICommand SwitchDataTypeCommand
        {
            get
            {
                // Toggles the data type: EEG becomes VideoEEG, and any other value becomes EEG.
                // For example, VideoEEG goes back to EEG. A new command is built on each read of
                // the property.
                Action execute = () =>
                {
                    if (DataType == IntervalDataTypes.EEG)
                        DataType = IntervalDataTypes.VideoEEG;

                    else /* IntervalDataTypes.POLY */
                         DataType = IntervalDataTypes.EEG;

                };

                Func<bool> canExecute = () => true;

                return new DelegateCommand(execute, canExecute);
            }
        }

        public IntervalDataTypes DataType
        {
            get { return this.Model.DataType; }

            set
            {
                // Assigning the current value does nothing, so it neither marks the object
                // modified nor notifies.
                if (this.Model.DataType != value)
                {
                    Modified();
                    this.Model.DataType = value;
                    NotifyPropertyChanged(nameof(DataType));
                }
            }
        }

        public string Name
        {
            get
            {
                // Any model type not listed here throws NotSupportedException. Every subclass
                // built by CreateViewModel has a caption here.
                if (this.Model is TextToTextCondition)
                    return this.resMgr.GetString("TextToTextCaption");

                else if (this.Model is TextCondition)
                    return this.resMgr.GetString("TextCaption");

                else if (this.Model is IntervalEventMarkerCondition)
                    return this.resMgr.GetString("IntervalEventCaption");

                else if (this.Model is InstantEventMarkerCondition)
                    return this.resMgr.GetString("InstantEventCaption");

                else if (this.Model is PeriodicCondition)
                    return this.resMgr.GetString("PeriodicCaption");

                else if (this.Model is ExamStartCondition)
                    return this.resMgr.GetString("ExamStartCaption");

                else if (this.Model is ExamEndCondition)
                    return this.resMgr.GetString("ExamEndCaption");

                else if (this.Model is AllCondition)
                    return this.resMgr.GetString("AllCaption");

                else
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only the two event-marker view models receive the definition list. All other condition
        /// types ignore it. An unlisted model type throws NotSupportedException.
        /// </summary>
        public static ConditionViewModel CreateViewModel(ReductionCondition model, List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (model is TextToTextCondition)
                return new TextToTextConditionViewModel(model);

            else if (model is TextCondition)
                return new TextConditionViewModel(model);

            else if (model is IntervalEventMarkerCondition)
                return new IntervalEventMarkerConditionViewModel(model, eventMarkerDefinitions);

            else if (model is InstantEventMarkerCondition)
                return new InstantEventMarkerConditionViewModel(model, eventMarkerDefinitions);

            else if (model is PeriodicCondition)
                return new PeriodicConditionViewModel(model);

            else if (model is ExamStartCondition)
                return new ExamStartConditionViewModel(model);

            else if (model is ExamEndCondition)
                return new ExamEndConditionViewModel(model);

            else if (model is AllCondition)
                return new AllConditionViewModel(model);

            throw new NotSupportedException();
        }
    }
}
