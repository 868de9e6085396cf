/*
 * Holds an alarm's name, description, type and archived status, which starts as External. Clone
 * returns a shallow copy: every field, inherited ones included, is copied as is, so any
 * reference-typed member stays shared with the source.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using System;

namespace Zendeza.Domain.Entities
{
    /// <summary>
    /// AnalyserAlarmDefinition Entity (Value Object).
    /// </summary>
    public class AnalyserAlarmDefinition
        : Entity<Guid>
    {
        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public AnalyserAlarmType AlarmType
        {
            get;
            set;
        }

        public ArchivedStatusType ArchivedStatusType
        {
            get;
            set;
        }

        public AnalyserAlarmDefinition()
        {
            ArchivedStatusType = ArchivedStatusType.External;
        }

        public AnalyserAlarmDefinition Clone()
        {
            return (AnalyserAlarmDefinition)base.MemberwiseClone();
        }
    }
}
