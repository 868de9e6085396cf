/*
 * Dialog for editing a list of reduction protocols. Each protocol is wrapped in a
 * ProtocolViewModel that holds the edits until Commit writes them to its Model. The buttons add,
 * duplicate and delete protocols, and add and delete conditions of the current one, which stays in
 * the CurrentProtocol dependency property. OK collects the validation errors of the protocols that
 * report errors, including their conditions. If there are none, it commits every protocol and sets
 * DialogResult to true, after which the caller reads Protocols and SelectedProtocol.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Zendeza.Controls.Reduction.Resources;
using Zendeza.Controls.Reduction.ViewModels;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Controls.Reduction
{
    /// <summary>
    /// Editor of the reduction protocols: the list of protocols and the properties and conditions of the
    /// selected one. Saving commits every protocol (when none has errors) and closes with a true result;
    /// Protocols then holds the edited protocols and SelectedProtocol the one selected.
    /// </summary>
    public partial class ProtocolWindow : Window
    {
        /// <summary>
        /// A dependency property, so the bound detail pane follows each change of the current
        /// protocol.
        /// </summary>
        public static readonly DependencyProperty CurrentProtocolProperty = DependencyProperty.Register(
            nameof(CurrentProtocol), typeof(ProtocolViewModel), typeof(ProtocolWindow), new PropertyMetadata(null));

        private readonly List<EventMarkerDefinition> definitions;

        public ProtocolWindow(List<ReductionProtocol> protocols, List<EventMarkerDefinition> definitions)
        {
            this.definitions = definitions;
            ProtocolViewModels = new ObservableCollection<ProtocolViewModel>(protocols.Select(p => new ProtocolViewModel(p, definitions)));
            // Caption and factory pairs for the condition combo box. Each Add calls the factory,
            // so every condition is a new instance.
            ConditionTypes = new List<KeyValuePair<string, Func<ReductionCondition>>>
            {
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.TextCaption, () => new TextCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.TextToTextCaption, () => new TextToTextCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.InstantEventCaption, () => new InstantEventMarkerCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.IntervalEventCaption, () => new IntervalEventMarkerCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.PeriodicCaption, () => new PeriodicCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.ExamStartCaption, () => new ExamStartCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.ExamEndCaption, () => new ExamEndCondition()),
                new KeyValuePair<string, Func<ReductionCondition>>(ControlsReductionResource.AllCaption, () => new AllCondition())
            };
            // ProtocolViewModels and ConditionTypes raise no change notification, so they are
            // filled before InitializeComponent.
            InitializeComponent();
            // Null when no protocols were given.
            CurrentProtocol = ProtocolViewModels.FirstOrDefault();
        }

        public ObservableCollection<ProtocolViewModel> ProtocolViewModels { get; private set; }

        public List<KeyValuePair<string, Func<ReductionCondition>>> ConditionTypes { get; private set; }

        public ProtocolViewModel CurrentProtocol
        {
            get { return (ProtocolViewModel)GetValue(CurrentProtocolProperty); }
            set { SetValue(CurrentProtocolProperty, value); }
        }

        public List<ReductionProtocol> Protocols
        {
            // Model values hold only what was committed. Edits reach them on OK or when a protocol
            // is duplicated.
            get { return ProtocolViewModels.Select(p => p.Model).ToList(); }
        }

        public ReductionProtocol SelectedProtocol
        {
            get { return CurrentProtocol?.Model; }
            // A value that matches no protocol leaves the current selection unchanged.
            set { CurrentProtocol = ProtocolViewModels.FirstOrDefault(p => p.Model == value) ?? CurrentProtocol; }
        }

        private void ButtonNewProtocol_Click(object sender, RoutedEventArgs e)
        {
            AddProtocol(new ReductionProtocol { Name = ControlsReductionResource.StrNewProtocol });
        }

        private void ButtonDuplicateProtocol_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentProtocol == null)
            {
                return;
            }
            // Commits first so the duplicate includes the edits not yet written to the model.
            CurrentProtocol.Commit();
            var copy = CurrentProtocol.Model.Duplicate();
            // The resource string is a format with the original name as {0}.
            copy.Name = string.Format(ControlsReductionResource.StrCopyOfProtocol, copy.Name);
            AddProtocol(copy);
        }

        private void ButtonDeleteProtocol_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentProtocol == null)
            {
                return;
            }
            int index = ProtocolViewModels.IndexOf(CurrentProtocol);
            ProtocolViewModels.RemoveAt(index);
            // Selects the item that moved into the same position, or the new last one. For
            // example, deleting index 2 of 3 selects index 1, and deleting index 0 selects the new
            // index 0.
            CurrentProtocol = ProtocolViewModels.Count == 0 ? null : ProtocolViewModels[Math.Min(index, ProtocolViewModels.Count - 1)];
        }

        private void ButtonAddCondition_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentProtocol == null || comboConditionType.SelectedItem == null)
            {
                return;
            }
            // The combo box items are the KeyValuePairs from ConditionTypes. Calling the factory's
            // Value gives a fresh condition.
            var create = ((KeyValuePair<string, Func<ReductionCondition>>)comboConditionType.SelectedItem).Value;
            var condition = ConditionViewModel.CreateViewModel(create(), definitions);
            CurrentProtocol.Conditions.Add(condition);
            listConditions.SelectedItem = condition;
        }

        private void ButtonDeleteCondition_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentProtocol != null && listConditions.SelectedItem is ConditionViewModel condition)
            {
                CurrentProtocol.Conditions.Remove(condition);
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // GetErrors(null) returns entity-level errors under INotifyDataErrorInfo. Only
            // protocols whose HasErrors is true are checked, together with their conditions that
            // have errors. Distinct shows each message once.
            var errors = ProtocolViewModels.Where(p => p.HasErrors)
                .SelectMany(p => p.GetErrors(null).Cast<string>().Concat(p.Conditions.Where(c => c.HasErrors).SelectMany(c => c.GetErrors(null).Cast<string>())))
                .Distinct().ToList();
            if (errors.Count > 0)
            {
                MessageBox.Show(this, ControlsReductionResource.StrErrorsExist + Environment.NewLine + string.Join(Environment.NewLine, errors),
                    Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Nothing is committed while any error remains.
            foreach (var protocol in ProtocolViewModels)
            {
                protocol.Commit();
            }
            // Setting DialogResult closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void AddProtocol(ReductionProtocol protocol)
        {
            var viewModel = new ProtocolViewModel(protocol, definitions);
            ProtocolViewModels.Add(viewModel);
            // The new protocol is selected at once for editing.
            CurrentProtocol = viewModel;
        }
    }
}
