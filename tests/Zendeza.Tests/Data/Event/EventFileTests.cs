/*
 * Round-trips event data through files in a temporary folder that each test instance creates and
 * Dispose deletes. The first test adds, updates and removes an external event marker through
 * ExternalEventRepository over a MultiEventContext. It reopens the file after every SaveChanges,
 * so each assertion reads what was persisted. The second test edits a setup XML of event
 * definitions through the settings context, flagging each change with EntityStatus before saving
 * and checking the result after every reload. Definition is internal so other tests can share it,
 * and it builds a full category, subcategory and marker chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Event;
using Zendeza.Data.Event.Repositories;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;

namespace Zendeza.Tests.Data.Event
{
    public class EventFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and Dispose
        /// removes it with everything inside.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "evt" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly DateTime begin = new DateTime(2020, 1, 1, 10, 0, 0);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Each call creates a new category and subcategory with fresh Guids, so two definitions
        /// never share a category even when the names match.
        /// </summary>
        internal static EventMarkerDefinition Definition(string name)
        {
            var category = new EventCategoryDefinition(Guid.NewGuid(), "Category", "c");
            var subCategory = new EventSubCategoryDefinition(Guid.NewGuid(), "SubCategory", "s") { CategoryDefinition = category };
            return new EventMarkerDefinition(Guid.NewGuid(), name, "d") { SubCategoryDefinition = subCategory, UserSetting = new EventMarkerUserSetting { Description = "d" } };
        }

        /// <summary>
        /// Opens a single event file whose window covers one hour from begin; temporary passes
        /// straight through as the tuple's flag.
        /// </summary>
        private MultiEventContext Open(string path, bool temporary) =>
            new MultiEventContext(new[] { Tuple.Create(path, temporary, begin, begin.AddHours(1)) }, FileOpenMode.Edit);

        [Fact]
        public void ExternalEventsAreAddedUpdatedAndRemovedInTheEventFile()
        {
            var path = Path.Combine(dir, "ext_temp.evt");
            var created = new List<string>();
            using (var context = Open(path, true))
            {
                // Only the first open, with the temporary flag, subscribes to FileCreated; the
                // assertion after the block expects exactly one creation, for this path.
                context.FileCreated += (s, p) => created.Add(p);
                new ExternalEventRepository(context).Add(new EventMarker(Definition("Spike"), begin.AddMinutes(1), begin.AddMinutes(2)) { Text = "first" });
                context.SaveChanges();
            }
            Assert.Equal(new[] { path }, created);

            // Later opens pass false and must still find the marker written under the same path.
            using (var context = Open(path, false))
            {
                var repository = new ExternalEventRepository(context);
                var marker = repository.GetAll().Single();
                Assert.Equal(("first", "Spike", begin.AddMinutes(1)), (marker.Text, marker.EventDefinition.Name, marker.Begin));
                marker.Text = "changed";
                repository.Update(marker);
                context.SaveChanges();
            }

            using (var context = Open(path, false))
            {
                var repository = new ExternalEventRepository(context);
                var marker = repository.GetAll().Single();
                Assert.Equal("changed", marker.Text);
                repository.Remove(marker);
                context.SaveChanges();
            }

            // A final open confirms the removal reached the file rather than only the repository.
            using (var context = Open(path, false))
            {
                Assert.Empty(new ExternalEventRepository(context).GetAll());
            }
        }

        [Fact]
        public void EventDefinitionSetupFileIsEditedAndReloaded()
        {
            var path = Path.Combine(dir, "systemEventDefinitions.xml");
            // The file starts with an empty EventTypes element, so the first context must load no
            // definitions.
            File.WriteAllText(path, "<EventDefinitionFile Guid=\"" + Guid.NewGuid() + "\" Version=\"1.01\"><EventTypes /></EventDefinitionFile>");
            var definition = Definition("Spike");
            definition.EntityStatus = EntityStatus.New;
            using (var context = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(path))
            {
                Assert.Empty(context.EventMarkerDefinitions);
                context.EventMarkerDefinitions.Add(definition);
                context.SaveChanges();
            }

            using (var context = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(path))
            {
                var loaded = context.EventMarkerDefinitions.Single();
                // The reload has to rebuild the subcategory and category links, not only the
                // marker itself.
                Assert.Equal((definition.ID, "SubCategory", "Category"), (loaded.ID, loaded.SubCategoryDefinition.Name, loaded.SubCategoryDefinition.CategoryDefinition.Name));
                loaded.Name = "Sharp wave";
                loaded.EntityStatus = EntityStatus.Modified;
                // Definition is called again, so the added marker brings a second category with
                // its own Guid.
                context.EventMarkerDefinitions.Add(Definition("Artefact"));
                context.EventMarkerDefinitions.Last().EntityStatus = EntityStatus.New;
                context.SaveChanges();
            }

            using (var context = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(path))
            {
                Assert.Equal(new[] { "Artefact", "Sharp wave" }, context.EventMarkerDefinitions.Select(d => d.Name).OrderBy(n => n));
                // Two categories remain because each Definition call made its own, both named
                // Category.
                Assert.Equal(2, context.EventCategoryDefinitions.Count);
                context.EventMarkerDefinitions.Single(d => d.Name == "Artefact").EntityStatus = EntityStatus.Deleted;
                context.SaveChanges();
            }

            using (var context = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(path))
            {
                // Only the renamed marker is left once the Deleted flag has been saved.
                Assert.Equal("Sharp wave", context.EventMarkerDefinitions.Single().Name);
            }
        }
    }
}
