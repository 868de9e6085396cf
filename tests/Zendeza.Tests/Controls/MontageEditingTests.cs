/*
 * Tests montage editing in several parts. It adds, inserts, pastes, deletes and moves lines and
 * groups, reorders montages, and converts a montage with ToType4. Through the panel fixture, it
 * checks that a line added in the montage setup view model yields signal data. The Montage helper
 * builds a montage that takes each group's name from the first letter of its argument and numbers
 * each line's ID by its position. Layout renders every line as ID:group:tag, so a single string
 * shows order, numbering and grouping after each edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.MontageManagement.Objects;
using Zendeza.Controls.MontageManagement.ViewModel;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Tests.Controls.Panels1;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Controls
{
    [Collection("EegReviewX")]
    public class MontageEditingTests
    {
        // Lines are tagged through DerivationComment; "a1" is the first line of group "a".
        static Montage Montage(params string[] tagsByGroup)
        {
            var montage = new Montage { ReferenceType = ReferenceType.G2, GroupNames = new List<string>(), MontageLines = new List<MontageLine>() };
            foreach (string group in tagsByGroup)
            {
                // The group name is the first character of the argument, so "a1,a2" gives group
                // "a" with lines tagged a1 and a2.
                montage.GroupNames.Add(group.Substring(0, 1));
                foreach (string tag in group.Split(','))
                    montage.MontageLines.Add(new MontageLine { ID = montage.MontageLines.Count, GroupIndex = montage.GroupNames.Count - 1, DerivationComment = tag });
            }
            return montage;
        }

        /// <summary>
        /// Lines with no DerivationComment are shown as "new", which marks the lines the editing
        /// methods created.
        /// </summary>
        static string Layout(Montage m) =>
            string.Join(" ", m.MontageLines.Select(l => $"{l.ID}:{m.GroupNames[l.GroupIndex]}:{(string.IsNullOrEmpty(l.DerivationComment) ? "new" : l.DerivationComment)}"));

        [Fact]
        public void LinesAreAddedInsertedAndPastedIntoTheirGroupAndRenumbered()
        {
            var m = Montage("a1,a2", "b1");

            // Worked example: the new line is appended at the end of group a, at position 2, and
            // b1 is renumbered from 2 to 3.
            m.AddNewLineToGroup(0);
            Assert.Equal("0:a:a1 1:a:a2 2:a:new 3:b:b1", Layout(m));

            // Position 4 is just past the last line; the inserted line joins group b, the group of
            // the line before it.
            m.InsertNewLine(4);
            Assert.Equal("0:a:a1 1:a:a2 2:a:new 3:b:b1 4:b:new", Layout(m));

            var original = m.MontageLines[3];
            // The pasted line is a copy appended to the end of group a; the original b1 stays in
            // group b and moves to ID 4.
            var pasted = m.PasteLinesToGroup(0, new List<MontageLine> { original });
            Assert.NotSame(original, pasted[0]);
            Assert.Equal("0:a:a1 1:a:a2 2:a:new 3:a:b1 4:b:b1 5:b:new", Layout(m));
        }

        [Fact]
        public void DeletingTheLastLinesOfAGroupDeletesTheGroup()
        {
            var m = Montage("a1", "b1,b2", "c1");

            // Removing both lines of group b removes the group; c1's GroupIndex shifts from 2 to
            // 1, which Layout shows as still "c".
            m.DeleteLines(m.MontageLines.Where(l => l.GroupIndex == 1).ToList());

            Assert.Equal(new[] { "a", "c" }, m.GroupNames);
            Assert.Equal("0:a:a1 1:c:c1", Layout(m));
            // Deleting every remaining line, or an empty selection, throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => m.DeleteLines(m.MontageLines.ToList()));
            Assert.Throws<InvalidOperationException>(() => m.DeleteLines(new List<MontageLine>()));
        }

        [Fact]
        public void MovedLinesTakeTheTargetGroupAndEmptiedGroupsDisappear()
        {
            var m = Montage("a1,a2", "b1");

            // The moved line goes to the top of group a with ID 0, and group b, now empty, is
            // removed.
            m.MoveLines(new List<MontageLine> { m.MontageLines[2] }, 0);

            Assert.Equal(new[] { "a" }, m.GroupNames);
            Assert.Equal("0:a:b1 1:a:a1 2:a:a2", Layout(m));
        }

        [Fact]
        public void GroupsAreAddedMovedAndDeletedWithTheirLines()
        {
            var m = Montage("a1", "b1,b2");

            // Moving group b up carries its lines with it, so b1 and b2 now come before a1 and all
            // IDs are renumbered.
            m.MoveGroupUp(1);
            Assert.Equal("0:b:b1 1:b:b2 2:a:a1", Layout(m));

            // The name is trimmed to "c", and the new group gets one new line; adding "c" again
            // throws ArgumentException.
            m.AddGroup(" c ");
            Assert.Equal("0:b:b1 1:b:b2 2:a:a1 3:c:new", Layout(m));
            Assert.Throws<ArgumentException>(() => m.AddGroup("c"));
            // With three groups present, the proposed name is "Group 3".
            Assert.Equal("Group 3", m.GetNewGroupName("Group"));

            // Deleting group 0 (b) removes its lines; the remaining lines' group indexes drop to 0
            // and 1, and the last group cannot move further down.
            m.DeleteGroup(0);
            Assert.Equal(new[] { "a", "c" }, m.GroupNames);
            Assert.Equal(new[] { 0, 1 }, m.MontageLines.Select(l => l.GroupIndex));
            Assert.Throws<InvalidOperationException>(() => m.MoveGroupDown(1));
        }

        [Fact]
        public void ALineAddedAfterDeletingAMiddleGroupGoesToTheEndOfItsGroup()
        {
            var m = Montage("a1", "b1,b2", "c1");

            // After group b is deleted, c has index 1, so the new line is appended after c1.
            m.DeleteGroup(1);
            m.AddNewLineToGroup(1);

            Assert.Equal("0:a:a1 1:c:c1 2:c:new", Layout(m));
        }

        [Fact]
        public void TheFirstMontageCanBeMovedToTheFirstPosition()
        {
            var montages = Enumerable.Range(0, 3).Select(i => new Montage { Name = "m" + i, MontageType = MontageType.System, OrderNumber = i }).ToList();

            // Moving the first montage to position 0 leaves both the order and the OrderNumbers 0,
            // 1, 2 unchanged.
            montages.MoveMontage(0, montages[0]);

            Assert.Equal(new[] { "m0", "m1", "m2" }, montages.Select(m => m.Name));
            Assert.Equal(new[] { 0, 1, 2 }, montages.Select(m => m.OrderNumber));
        }

        [Fact]
        public void ALineAddedInTheEditorShowsItsSignalOnTheNextPage()
        {
            using (var f = PanelJobsTests.Open())
            {
                var montages = f.Service.GetMontageService(1);
                // The montage edited is the one ArchiveMontage returns for the raw montage.
                var archived = montages.ArchiveMontage(montages.GetAllMontages().First(m => m.MontageType == MontageType.Raw).ID);
                var electrodes = f.Service.ConnectService.GetConnect().ActiveElectrodes;
                var vm = new MontageSetupViewModel(1, 1, archived.ID);

                // Selecting two electrodes builds one new line from them, which becomes the
                // montage's last line.
                vm.CommandSelectElectrode.Execute(new InputChannel { ID = electrodes[0].ID });
                vm.CommandSelectElectrode.Execute(new InputChannel { ID = electrodes[1].ID });
                vm.CommandSave.Execute(null);

                var page = f.Service.GetTraceDataService(1).GetUnfilteredMountedData(archived.ID, Guid.Empty, TraceFixture.Start, TimeSpan.FromSeconds(1));
                Assert.False(montages.GetMontage(archived.ID).MontageLines.Last().IsNotPresent);
                // Every sample of the page's last row must equal the difference of the two fixture
                // values, within 6 decimal places.
                Assert.All(page.Last(), v => Assert.Equal(TraceFixture.Value(1, 0) - TraceFixture.Value(0, 0), v, 6));
            }
        }

        [Fact]
        public void ToType4KeepsAtMost128LinesInOneGroup()
        {
            // 100 lines in group a plus 50 in group b gives 150 lines; ToType4 keeps 128 in one
            // group named "default", that is, all 100 a lines and b0 to b27, so the last line is
            // b27.
            var m = Montage(string.Join(",", Enumerable.Range(0, 100).Select(i => "a" + i)), string.Join(",", Enumerable.Range(0, 50).Select(i => "b" + i)));

            m.ToType4();

            Assert.Equal(128, m.MontageLines.Count);
            Assert.Equal(new[] { "default" }, m.GroupNames);
            Assert.All(m.MontageLines, l => Assert.Equal(0, l.GroupIndex));
            Assert.Equal("b27", m.MontageLines.Last().DerivationComment);
        }
    }
}
