/*
 * Tests for ProtocolViewModel editing a ReductionProtocol. Condition view models are created
 * through ConditionViewModel.CreateViewModel and added to the protocol's Conditions. Nothing
 * reaches the model until Commit. Errors in the name or in a condition are reported on the
 * protocol through HasErrors and GetErrors, keyed by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Controls.Reduction.ViewModels;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Reduction;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Tests.Controls.Panels
{
    public class ReductionProtocolEditingTests
    {
        [Fact]
        public void EditedConditionsReachTheProtocolOnCommit()
        {
            var model = new ReductionProtocol { Name = "Night", Conditions = new List<ReductionCondition> { new ExamStartCondition() } };
            var protocol = new ProtocolViewModel(model, new List<EventMarkerDefinition>());

            // CreateViewModel picks the view model type from the condition's type, so the cast
            // matches PeriodicCondition.
            var periodic = (PeriodicConditionViewModel)ConditionViewModel.CreateViewModel(new PeriodicCondition(), protocol.EventDefinitions);
            protocol.Conditions.Add(periodic);
            periodic.Interval = TimeSpan.FromMinutes(30);
            // A single switch from a new periodic condition is expected to give VideoEEG.
            periodic.SwitchDataTypeCommand.Execute(null);
            protocol.Conditions.RemoveAt(0);
            // Before Commit the model still holds its original condition, although the view
            // model's list has already changed.
            Assert.Single(model.Conditions.OfType<ExamStartCondition>());

            protocol.Commit();

            // Commit replaces the model's conditions with the edited list: the start condition is
            // gone and the periodic one carries the edits.
            var stored = Assert.IsType<PeriodicCondition>(Assert.Single(model.Conditions));
            Assert.Equal(TimeSpan.FromMinutes(30), stored.Interval);
            Assert.Equal(IntervalDataTypes.VideoEEG, stored.DataType);
            Assert.False(protocol.HasErrors);
        }

        [Fact]
        public void InvalidNameOrConditionIsReportedOnTheProtocol()
        {
            var protocol = new ProtocolViewModel(new ReductionProtocol { Name = "Day" }, new List<EventMarkerDefinition>());
            // A whitespace-only name is an error under "Name". Setting a valid name clears it.
            protocol.Name = " ";
            Assert.True(protocol.HasErrors);
            Assert.Single(protocol.GetErrors("Name").Cast<string>());
            protocol.Name = "Day";
            Assert.False(protocol.HasErrors);

            var periodic = (PeriodicConditionViewModel)ConditionViewModel.CreateViewModel(new PeriodicCondition(), protocol.EventDefinitions);
            protocol.Conditions.Add(periodic);
            // A duration equal to the interval makes the condition invalid. The error surfaces on
            // the protocol under "Conditions".
            periodic.Duration = periodic.Interval;
            Assert.True(protocol.HasErrors);
            Assert.NotEmpty(protocol.GetErrors("Conditions").Cast<string>());
        }

        [Fact]
        public void NewIntervalConditionTakesTheFirstIntervalDefinition()
        {
            var instant = new EventMarkerDefinition(Guid.NewGuid(), "Spike", "") { DurationType = EventMarkerDurationType.ZeroDuration };
            var interval = new EventMarkerDefinition(Guid.NewGuid(), "Sleep", "") { DurationType = EventMarkerDurationType.Interval };
            IntervalEventMarkerConditionViewModel Create(params EventMarkerDefinition[] definitions) =>
                (IntervalEventMarkerConditionViewModel)ConditionViewModel.CreateViewModel(new IntervalEventMarkerCondition(), definitions.ToList());

            // The zero-duration definition is passed over and the first interval definition is
            // taken. With no definitions the condition has none.
            Assert.Same(interval, Create(instant, interval).Definition);
            Assert.Null(Create().Definition);
        }
    }
}
