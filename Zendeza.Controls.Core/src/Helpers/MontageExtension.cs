/*
 * Provides extension methods that edit a list of montages and the lines and named groups inside
 * one montage. The list methods add, clone, archive, move or remove a montage and then call
 * OrderMontages, which sorts the list by MontageType and then OrderNumber and renumbers archived
 * and system montages from zero. The line and group methods rely on two invariants. A line's ID
 * equals its position in MontageLines. Each GroupIndex points into GroupNames, with each group's
 * lines kept together in group order. ReassignMontageLineIDs restores the ID invariant after lines
 * move, because several methods use a line's ID as a list index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Core.Helpers
{
    public static class MontageExtension
    {
        #region Montages collection extensions
        
        

        /// <summary>
        /// Archives a copy of the montage. When toType4 is set, the copy is cut to 128 lines in one
        /// group. The copy gets a new ID and Archived type. Its OrderNumber of int.MaxValue makes
        /// OrderMontages sort it after every existing archived montage and renumber it to their
        /// count. For example, with archived montages 0, 1 and 2, the copy becomes 3.
        /// </summary>
        public static Montage ArchiveMontage(this List<Montage> montages, Montage montage, bool toType4 = false)
        {
            var archivedMontage = montage.Clone() as Montage;

            if (toType4)
            {
                // Applied to the copy, so the montage passed in keeps its own lines and groups.
                ToType4(archivedMontage);
            }
            
            archivedMontage.ID = Guid.NewGuid();
            archivedMontage.MontageType = MontageType.Archived;
            archivedMontage.OrderNumber = int.MaxValue;

            montages.Add(archivedMontage);
            montages.OrderMontages();

            return archivedMontage;
        }

        /// <summary>
        /// Position is counted among montages of the same type, so it is range-checked against that
        /// subset's count and not the whole list.
        /// </summary>
        public static void MoveMontage(this List<Montage> montages, int position, Montage montage)
        {
            var userMontages = montages.FindAll(m => m.MontageType == montage.MontageType).ToList();

            if (position < 0 || position >= userMontages.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            // OrderNumber is read before removal. When the target lies after it, one is subtracted
            // from the insert index. For example, in a list holding only four montages at 0 to 3,
            // moving the one at 1 to position 3 removes it and inserts it at index 2.
            var currentPosition = montage.OrderNumber;

            montages.Remove(montage);

            if (position <= currentPosition)
            {
                montages.Insert(position, montage);
            }
            else
            {
                montages.Insert(position - 1, montage);
            }

            // Renumbering the same-type montages by their new list order makes the sort in
            // OrderMontages keep the move. Without it, the old OrderNumber values would put the
            // montage back.
            var sameType = montages.FindAll(m => m.MontageType == montage.MontageType);

            for (var typeIndex = 0; typeIndex < sameType.Count; typeIndex++)
            {
                sameType[typeIndex].OrderNumber = typeIndex;
            }

            montages.OrderMontages();
        }

        /// <summary>
        /// List.Remove drops the first matching entry. OrderMontages then closes the gap by
        /// renumbering the remaining montages of that type.
        /// </summary>
        public static void DeleteMontage(this List<Montage> montages, Montage montage)
        {
            montages.Remove(montage);
            montages.OrderMontages();
        }

        /// <summary>
        /// CreateNew gives the montage System type and OrderNumber int.MaxValue, so after ordering
        /// it sits last among system montages.
        /// </summary>
        public static Montage AddNewSystemMontage(this List<Montage> montages)
        {
            var montage = MontageExtension.CreateNew();
            
            montages.Add(montage);
            montages.OrderMontages();

            return montage;
        }

        /// <summary>
        /// The duplicate always becomes a System montage, even when the source is archived. Like
        /// new montages, it is placed last among them.
        /// </summary>
        public static Montage DuplicateMontage(this List<Montage> montages, Montage montage)
        {
            var duplicatedMontage = montage.Clone() as Montage;
            duplicatedMontage.ID = Guid.NewGuid();
            duplicatedMontage.MontageType = MontageType.System;
            duplicatedMontage.OrderNumber = int.MaxValue;
            duplicatedMontage.Name = "Copy of " + montage.Name;

            montages.Add(duplicatedMontage);
            montages.OrderMontages();

            return duplicatedMontage;
        }

        /// <summary>
        /// LINQ OrderBy is a stable sort, so montages with equal OrderNumber keep their current
        /// relative order. Clear and AddRange refill the same List instance, so callers holding
        /// that list see the result. Only Archived and System montages are renumbered. Montages of
        /// any other type keep their OrderNumber.
        /// </summary>
        private static void OrderMontages(this List<Montage> montages)
        {
            var ordered = montages.OrderBy(m => m.MontageType).ThenBy(m => m.OrderNumber).ToList();
            montages.Clear();
            montages.AddRange(ordered);

            // The list named system holds the Archived montages. They are numbered 0, 1, 2 and so
            // on in sorted order.
            var system = montages.FindAll(m => m.MontageType == MontageType.Archived);

            for (var systemIndex = 0; systemIndex < system.Count; systemIndex++)
            {
                system[systemIndex].OrderNumber = systemIndex;
            }

            // The list named user holds the System montages, numbered from zero independently of
            // the archived ones.
            var user = montages.FindAll(m => m.MontageType == MontageType.System);

            for (var userIndex = 0; userIndex < user.Count; userIndex++)
            {
                user[userIndex].OrderNumber = userIndex;
            }
        }

        #endregion

        #region Montage extensions

        /// <summary>
        /// Moves every line into group 0 and replaces the names with a single "default" group. Line
        /// order and IDs are unchanged.
        /// </summary>
        public static void CompactAllGroups(this Montage montage)
        {
            foreach (var montageLine in montage.MontageLines)
            {
                montageLine.GroupIndex = 0;
            }

            montage.GroupNames = new List<string>
            {
                "default"
            };
        }

        /// <summary>
        /// Keeps at most the first 128 lines and collapses all groups into one. This matches the
        /// 128-line limit GetMaxNumberOfLines gives archived montages for Header0 to Header4.
        /// </summary>
        public static void ToType4(this Montage montage)
        {
            // remove all lines above 128
            if (montage.MontageLines.Count > 128)
            {
                montage.MontageLines.RemoveRange(128, montage.MontageLines.Count - 128);
            }

            // put all lines in the default group
            foreach (var montageLine in montage.MontageLines)
            {
                montageLine.GroupIndex = 0;
            }

            montage.GroupNames = new List<string>
            {
                "default"
            };
        }

        public static Montage CreateNew()
        {
            var montage = new Montage
            {
                ID = Guid.NewGuid(),

                GroupNames = new List<string>
                {
                    "default"
                },

                BaseTime = new BaseTime(),
                IsNotchEnabled = false,
                MasterGain = 100,
                MasterHighPass = 1.6M,
                MasterLowPass = 70,
                MontageLines = new List<MontageLine>(),
                MontageType = MontageType.System,
                Name = "New Montage",
                OrderNumber = int.MaxValue,
                ReferenceType = ReferenceType.Bipolar
            };

            // The montage starts with one line in group 0. Methods such as AddNewLineToGroup look
            // up the last line of a group with Last, which throws when the group has no lines.
            montage.MontageLines.Add(montage.ReferenceType.CreateNew());

            return montage;
        }

        /// <summary>
        /// Returns the maximum number of montage lines for the given eeg file type.
        /// </summary>
        /// <param name="montage"></param>
        /// <param name="eegFileType"></param>
        /// <returns></returns>
        public static int GetMaxNumberOfLines(this Montage montage, EegFileType eegFileType = EegFileType.Header5)
        {
            // Only archived montages with Header0 to Header4 are limited to 128 lines. Archived
            // Header5 montages, every non-archived montage and any other file type get 1024.
            if (montage.MontageType == MontageType.Archived)
            {
                switch (eegFileType)
                {
                    case EegFileType.Header0:
                    case EegFileType.Header1:
                    case EegFileType.Header2:
                    case EegFileType.Header3:
                    case EegFileType.Header4:
                        return 128;

                    case EegFileType.Header5:
                        return 1024;
                }
            }

            return 1024;
        }

        /// <summary>
        /// Reduces/Increases the montage by reducing/increasing the number of lines; LineStyles will be descreased/increased as well; the function also manages GroupNames  
        /// </summary>
        /// <param name="montage"></param>
        /// <param name="numberOfLines"></param>
        /// <param name="eegFileType"></param>
       public static void SetMontageLines(this Montage montage, int numberOfLines, EegFileType eegFileType = EegFileType.Header5)
        {
            // For example, asking for 200 lines on an archived montage with Header3 throws, since
            // its limit is 128. Asking for 0 lines always throws.
            if (numberOfLines < 1 || numberOfLines > montage.GetMaxNumberOfLines(eegFileType))
            {
                throw new ArgumentOutOfRangeException("numberOfLines");
            }

            // reduce the montage
            if (numberOfLines < montage.MontageLines.Count)
            {
                // Truncating from the end removes whole trailing groups first, because lines of a
                // group are contiguous. The remaining lines keep their positions, so their IDs
                // stay valid without renumbering.
                montage.MontageLines.RemoveRange(numberOfLines, montage.MontageLines.Count - numberOfLines);

                // remove group names that are greater than the current group
                var currentNumberOfGroups = montage.MontageLines.GroupBy(l => l.GroupIndex).
                    Select(g => g.First()).Count();

                // The distinct GroupIndex values left are counted, and GroupNames is cut to that
                // count. This matches while the remaining lines use indices 0 to n-1. For example,
                // with three groups, a cut that leaves lines only in groups 0 and 1 trims the
                // names to two.
                if (currentNumberOfGroups < montage.GroupNames.Count)
                {
                    montage.GroupNames.RemoveRange(currentNumberOfGroups, montage.GroupNames.Count - currentNumberOfGroups);
                }

            }

                // increase the montage
            else
            {
                // When the requested count equals the current count, nothing is added and only the
                // IDs are reassigned.
                var numberOfLinesToAdd = numberOfLines - montage.MontageLines.Count;
                // New lines join the last group and are appended at the end, so that group stays
                // contiguous.
                var lastGroupIndex = montage.GroupNames.Count - 1;

                for (int i = 0; i < numberOfLinesToAdd; i++)
                {
                    montage.MontageLines.Add(montage.ReferenceType.CreateNew(lastGroupIndex));
                }

                ReassignMontageLineIDs(montage);
            }
        }

        /// <summary>
        /// Add 1 new montage line to a group; inserts it to the end of that group.
        /// </summary>
        /// <param name="montage"></param>
        /// <param name="groupIndex">Index of the group to which the line will be inserted to the end</param>
        /// <returns></returns>
        public static MontageLine AddNewLineToGroup(this Montage montage, int groupIndex = 0)
        {
            if (groupIndex < 0 || groupIndex >= montage.GroupNames.Count)
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }

            var newLine = montage.ReferenceType.CreateNew();

            newLine.GroupIndex = groupIndex;

            //get last line in this group
            var lastlineOfGroup = montage.MontageLines.Last(l => l.GroupIndex == groupIndex);

            //we want to insert to the next one (which might belong to another group or be empty)
            int insertionIndex = (int) lastlineOfGroup.ID + 1;

            montage.MontageLines.Insert(insertionIndex, newLine);

            ReassignMontageLineIDs(montage);

            return newLine;
        }

        /// <summary>
        /// The index may equal the line count, which appends the line. A line inserted at a group
        /// boundary joins the group of the line before it.
        /// </summary>
        public static MontageLine InsertNewLine(this Montage montage, int insertionIndex = 0)
        {
            if (insertionIndex < 0 || insertionIndex > montage.MontageLines.Count)
            {
                throw new ArgumentOutOfRangeException("insertionIndex");
            }

            var newLine = montage.ReferenceType.CreateNew();

            //if inserting at first line then new line is assigned first group, otherwise line before insertion is used
            newLine.GroupIndex = insertionIndex == 0 ? 0 : montage.MontageLines[insertionIndex - 1].GroupIndex;

            montage.MontageLines.Insert(insertionIndex, newLine);
            ReassignMontageLineIDs(montage);

            return newLine;
        }

        /// <summary>
        /// Finds the insertion point the same way as AddNewLineToGroup, from the ID of the group's
        /// last line. A group with no lines makes Last throw.
        /// </summary>
        public static List<MontageLine> PasteLinesToGroup(this Montage montage, int groupIndex, List<MontageLine> lines)
        {
            if (groupIndex < 0 || groupIndex >= montage.GroupNames.Count)
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }

            //get last line in this group
            var lastlineOfGroup = montage.MontageLines.Last(l => l.GroupIndex == groupIndex);

            //we want to insert to the next one (which might belong to another group or be empty)
            var insertionIndex =(int ) lastlineOfGroup.ID + 1;
          
            return montage.PasteLines(groupIndex, insertionIndex, lines);
        }


        /// <summary>
        /// Like InsertNewLine, this accepts an index equal to the line count, and the pasted lines
        /// take the group of the preceding line.
        /// </summary>
        public static List<MontageLine> PasteLinesAtIndex (this Montage montage, int  insertionIndex, List<MontageLine> lines)
        {
            if (insertionIndex < 0 || insertionIndex > montage.MontageLines.Count)
            {
                throw new ArgumentOutOfRangeException("insertionIndex");
            }

            // lines will be pasted to the same group where the line at insertion point is
            int groupIndex = insertionIndex == 0 ? 0 : montage.MontageLines[insertionIndex - 1].GroupIndex;

            return montage.PasteLines(groupIndex, insertionIndex, lines);
        }

        /// <summary>
        /// Does no range checks of its own. The two callers above validate the group or the index.
        /// The objects returned by Clone are inserted, not the passed lines, so the same lines can
        /// be pasted repeatedly, and the inserted objects are returned.
        /// </summary>
        public static List<MontageLine> PasteLines(this Montage montage, int groupIndex, int insertionIndex, List<MontageLine> lines)
        {
            List<MontageLine> clonedLines = new List<MontageLine>();

            foreach (var montageLine in lines)
            {
                clonedLines.Add((MontageLine)montageLine.Clone());
            }

            // Incrementing the index after each insert keeps the pasted lines in their original
            // order. An empty list only renumbers the IDs.
            foreach (var cloned in clonedLines)
            {
                cloned.GroupIndex = groupIndex;
                montage.MontageLines.Insert(insertionIndex, cloned);
                insertionIndex++;
            }

            ReassignMontageLineIDs(montage);

            return clonedLines;
        }


        public static void DeleteLines(this Montage montage, List<MontageLine> linesToDelete)
        {
            if (linesToDelete == null)
            {
                throw new ArgumentNullException("linesToDelete");
            }

            // The check compares counts, not identities, so it rejects any request whose size
            // equals the line count.
            if (montage.MontageLines.Count == linesToDelete.Count)
            {
                throw new System.InvalidOperationException("can't remove all montage lines");
            }

            if (linesToDelete.Count == 0)
            {
                throw new System.InvalidOperationException("can't remove 0 montage lines");
            }

            // Groups come out in order of first appearance. After sorting by descending ID, the
            // highest group index is processed first. Removing a group name then decrements only
            // the indices of groups already handled, so the keys of groups still waiting stay
            // correct.
            var linesToDeleteGroups = linesToDelete.OrderByDescending( l => l.ID).GroupBy(l => l.GroupIndex);

            // A group whose lines are all selected loses its name, and lines in higher groups
            // shift down by one. For example, deleting all of group 1 out of groups 0, 1 and 2
            // removes its name, and group 2's lines become group 1.
            foreach (var item in linesToDeleteGroups)
            {
                // if number of lines to be deleted == number of lines in group delete group
                if (montage.MontageLines.FindAll(l => l.GroupIndex == item.Key).Count() == item.Count())
                {
                    // delete group name
                    montage.GroupNames.RemoveAt(item.Key);

                    // update group names of
                    foreach (var line in montage.MontageLines.FindAll(l => l.GroupIndex > item.Key))
                    {
                        line.GroupIndex--;
                    }
                }
            }

            // Lines are removed only after the group bookkeeping, which counts each group's lines
            // in the unchanged list. The IDs are then renumbered.
            foreach (var line in linesToDelete)
            {
                montage.MontageLines.Remove(line);
            }

            ReassignMontageLineIDs(montage);
        }

        /// <summary>
        /// Unlike InsertNewLine, insertionIndex must name an existing position, because the line at
        /// that ID supplies the default group.
        /// </summary>
        public static void MoveLines(this Montage montage, List<MontageLine> lines, int insertionIndex, int groupIndex = -1)
        {
            if (insertionIndex < 0 || insertionIndex >= montage.MontageLines.Count)
            {
                throw new ArgumentOutOfRangeException("insertionIndex");
            }

            // The target line is found before removal, so its group is known even when it is one
            // of the lines being moved.
            var line = montage.MontageLines.Find(l => l.ID == insertionIndex);

            // remove the lines from the montage (do not change the group, we will update it at the inserting point
            foreach (var montageLine in lines)
            {
                montage.MontageLines.Remove(montageLine);
            }

            // insert the lines
            var index = Math.Min(insertionIndex, montage.MontageLines.Count);

            var g = groupIndex < 0 ? line.GroupIndex : groupIndex; 

            // The start index was clamped to the shortened list. For example, with 5 lines, moving
            // 2 of them to index 4 leaves 3 lines, so they are inserted at 3 and end up last.
            // Inserting at index plus i keeps the moved lines in the given order.
            for (int i = 0; i < lines.Count; i++)
            {
                montage.MontageLines.Insert(index + i, lines[i]);
                lines[i].GroupIndex = g;
            }

            ReassignMontageLineIDs(montage);

            // remove any group which is empty
            var emptyGroups = new List<string>();

            // Moving every line out of a group leaves it empty. Such groups are collected by name
            // first, because removing names while scanning by index would skip entries.
            for (int i = 0; i < montage.GroupNames.Count; i++)
            {
                if (montage.MontageLines.FindAll(l => l.GroupIndex == i).Count == 0)
                {
                    emptyGroups.Add(montage.GroupNames[i]);
                }
            }

            foreach (var emptyGroup in emptyGroups)
            {
                // The index is looked up again for each name, because earlier removals shift the
                // later names down. Lines above that index are decremented before the name is
                // dropped. Lookup by name relies on unique names, which AddGroup enforces.
                var index2 = montage.GroupNames.IndexOf(emptyGroup);

                foreach (var l in montage.MontageLines.FindAll(l => l.GroupIndex > index2))
                {
                    l.GroupIndex--;
                }

                montage.GroupNames.Remove(emptyGroup);
            }
        }
        #endregion

        #region group methods

        /// <summary>
        /// The trimmed name must be non-empty and not already present. The new group gets one line
        /// appended at the end, so it is never empty. Its ID is set to the old line count, which
        /// matches its position without a full renumbering.
        /// </summary>
        public static void AddGroup(this Montage montage, string groupName)
        {
            groupName = groupName.Trim();

            if (string.IsNullOrEmpty(groupName))
            {
                throw new ArgumentNullException("group name null or empty; must be a valid string");
            }

            if (montage.GroupNames.Contains(groupName))
            {
                throw new ArgumentException("group name is already present; must be unique");
            }

            montage.GroupNames.Add(groupName);

            var emptyLine = montage.ReferenceType.CreateNew();
            emptyLine.ID = montage.MontageLines.Count;
            emptyLine.GroupIndex = montage.GroupNames.Count - 1;

            montage.MontageLines.Add(emptyLine);

        }

        /// <summary>
        /// The single-group check runs before the range check, so a montage with one group always
        /// reports that error.
        /// </summary>
        public static void DeleteGroup(this Montage montage, int groupIndex)
        {
            if (montage.GroupNames.Count == 1)
            {
                throw new InvalidOperationException("can't remove the only one group in the montage");
            }

            if (groupIndex < 0 || groupIndex >= montage.GroupNames.Count)
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }

            montage.GroupNames.RemoveAt(groupIndex);

            //delete all montage lines belonging to the same group
            montage.MontageLines.RemoveAll(l => l.GroupIndex == groupIndex);

            //change groupIndex to all who priorly belong to higher group index
            foreach (var line in montage.MontageLines.FindAll(l => l.GroupIndex > groupIndex))
            {
                line.GroupIndex--;
            }

            ReassignMontageLineIDs(montage);
        }

        /// <summary>
        /// Swaps the group indices of groups g-1 and g. Lines of g-1 are collected before group g's
        /// lines are decremented, so the two sets never mix.
        /// </summary>
        public static void MoveGroupUp(this Montage montage, int groupIndex)
        {
            if (groupIndex == 0)
            {
                throw new InvalidOperationException("can't move up the first group");
            }

            if (groupIndex < 0 || groupIndex >= montage.GroupNames.Count)
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }

            var linesToMove = montage.MontageLines.FindAll(l => l.GroupIndex == groupIndex - 1);

            foreach (var line in montage.MontageLines.FindAll(l => l.GroupIndex == groupIndex))
            {
                line.GroupIndex--;
            }

            foreach (var line in linesToMove)
            {
                line.GroupIndex++;
            }

            montage.MontageLines = montage.MontageLines.OrderBy(l => l.GroupIndex).ThenBy(l => l.ID).ToList();
            ReassignMontageLineIDs(montage);

            var tempString = montage.GroupNames[groupIndex];
            montage.GroupNames[groupIndex] = montage.GroupNames[groupIndex - 1];
            montage.GroupNames[groupIndex - 1] = tempString;
        }

        /// <summary>
        /// Mirrors MoveGroupUp with groups g and g+1. It also replaces the MontageLines list and
        /// then swaps the two names.
        /// </summary>
        public static void MoveGroupDown(this Montage montage, int groupIndex)
        {
            if (groupIndex == montage.GroupNames.Count -1)
            {
                throw new InvalidOperationException("can't move down the last group");
            }

            if (groupIndex < 0 || groupIndex >= montage.GroupNames.Count)
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }

            var linesToMove = montage.MontageLines.FindAll(l => l.GroupIndex == groupIndex);

            foreach (var line in montage.MontageLines.FindAll(l => l.GroupIndex == groupIndex +1))
            {
                line.GroupIndex--;
            }

            foreach (var line in linesToMove)
            {
                line.GroupIndex++;
            }

            montage.MontageLines = montage.MontageLines.OrderBy(l => l.GroupIndex).ThenBy(l=>l.ID).ToList();
            ReassignMontageLineIDs(montage);

            var tempString = montage.GroupNames[groupIndex];
            montage.GroupNames[groupIndex] = montage.GroupNames[groupIndex + 1];
            montage.GroupNames[groupIndex + 1] = tempString;
        }

        /// <summary>
        /// Applies the same trimming and empty check as AddGroup. List.Contains compares strings
        /// exactly, so names that differ only in case count as different.
        /// </summary>
        public static bool IsGroupNameAlreadyPresent(this Montage montage, string groupName)
        {
            groupName = groupName.Trim();

            if (string.IsNullOrEmpty(groupName))
            {
                throw new ArgumentNullException("group name null or empty; must be a valid string");
            }

            return montage.GroupNames.Contains(groupName);
        }

        /// <summary>
        /// Numbering starts at the current group count. For example, with prefix "Group" and three
        /// groups, it tries "Group 3", then "Group 4" if that is taken, for up to 1000 attempts.
        /// </summary>
        public static string GetNewGroupName(this Montage montage, string prefix)
        {
            //generates maximum 1000 group names
            var offset = montage.GroupNames.Count;

            for (int i = 0; i < 1000; i++)
            {
                var name = string.Format("{0} {1}", prefix, offset + i);

                if (!montage.GroupNames.Contains(name))
                {
                    return name;
                }   
            }

            //in the unlikely case that all names are already present, generate random string
            return prefix + " " + StringUtility.RandomString(10);
        }

        /// <summary>
        /// Sets IDs such that 1st montageLine = ID 0, 2nd = ID 1 etc. Insertions/deletion take over Ids from the affected line.
        /// This allows line selection and rubber band selection. Line will be sorted by ID when building the chart.
        /// </summary>
        /// <param name="montage"></param>
        private static void ReassignMontageLineIDs(this Montage montage)
        {
            // Must run after any change to line positions, because AddNewLineToGroup,
            // PasteLinesToGroup and MoveLines read a line's ID as its list index.
            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                montage.MontageLines[i].ID = i;
            }
        }

        #endregion
    }
}
