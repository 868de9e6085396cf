/*
 * Builds fixed-length selections at regular steps through a recording and saves or restores its
 * two time settings as an XML element. MakeSelections starts at the recording begin and moves
 * forward by Interval until it passes the recording end. At each step it finds the section that
 * contains the current time and adds a window of length Duration, limited to that section's
 * bounds. Serialize writes an element named after the runtime type, and Deserialize reads that
 * element back; the XElement constructor calls Deserialize.
 */
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    public class PeriodicCondition : ReductionCondition
    {
        /// <summary>
        /// Distance between the starts of successive windows.
        /// </summary>
        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Length of each window before it is clamped to its section.
        /// </summary>
        public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(1);
        public PeriodicCondition()
            : base(null)
        {
        }
        public PeriodicCondition(XElement element) : base(element)
        {
            // The element is turned back into text and parsed again by Deserialize. Its bool
            // result is not checked, so a failed parse is only logged and the properties keep
            // their defaults.
            this.Deserialize(element.ToString());
        }
        public override string Name
        {
            get
            {
                return "Periodic Condition";
            }
        }
        public override List<Selection> MakeSelections(EegService eeg)
        {
            List<Selection> list = new List<Selection>();
            // The walk starts exactly at the recording begin, so the first window always starts
            // there if a section covers that time.
            var current = eeg.GetMultiExamInfoTrace().RecordingBegin;
            while (current <= eeg.GetMultiExamInfoTrace().RecordingEnd)
            {
                // Both section bounds are inclusive and Find takes the first section that matches.
                // A step that falls in a gap between sections adds nothing, and the loop still
                // moves on by Interval.
                var section = eeg.SectionService.GetAllSections().Find(s => current >= s.StartTime && current <= s.EndTime);
                if (section == null)
                {
                    current += Interval;
                    continue;
                }
                Range<DateTime> sectionRange = new Range<DateTime>(section.StartTime, section.EndTime);
                Range<DateTime> range = new Range<DateTime>(current, current + Duration);
                // The window is clamped to the section's bounds. For example, with a section
                // ending at 00:30:30, a step at 00:30:00 and a Duration of 1 minute, the window
                // 00:30:00–00:31:00 is limited to end no later than 00:30:30.
                range = range.Clamp(sectionRange);
                Selection item = new Selection(range, null);
                list.Add(item);
                current += Interval;
            }
            // Windows overlap when Duration is longer than Interval. The list goes through
            // CombineIntersections before it is returned.
            list.CombineIntersections();
            return list;
        }
        public override ReductionCondition Duplicate()
        {
            return new PeriodicCondition
            {
                Duration = this.Duration,
                Interval = this.Interval,
                DataType = this.DataType
            };
        }
        public override string Serialize(XmlWriter xml = null)
        {
            // When the caller passes its own writer, the output goes to that writer and the local
            // StringWriter stays empty, so the method returns an empty string.
            StringWriter strWriter = new StringWriter();
            if (xml == null)
            {
                xml = XmlWriter.Create(strWriter, new XmlWriterSettings() { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment, DoNotEscapeUriAttributes = true, Indent = true });
            }
            xml.WriteStartElement(this.GetType().Name);

            xml.WriteAttributeString("DataType", this.DataType.ToString());
            // TimeSpan.ToString gives the invariant "c" form, such as 00:10:00, which
            // TimeSpan.Parse in Deserialize reads back.
            xml.WriteAttributeString("Duration", this.Duration.ToString());
            xml.WriteAttributeString("Interval", this.Interval.ToString());

            xml.WriteEndElement();
            xml.Flush();
            return strWriter.ToString();
        }

        public override bool Deserialize(string input)
        {
            try
            {
                XDocument xml = XDocument.Parse(input);
                // If the root name differs from the runtime type name, the method returns false
                // and changes nothing.
                if (xml.Root.Name == this.GetType().Name)
                {
                    // Unknown attributes are ignored, and properties whose attribute is missing
                    // keep their current values.
                    foreach (XAttribute attrib in xml.Root.Attributes())
                    {
                        switch (attrib.Name.LocalName)
                        {
                            case "DataType":
                                this.DataType = (IntervalDataTypes)Enum.Parse(typeof(IntervalDataTypes), attrib.Value);
                                break;

                            case "Duration":
                                this.Duration = TimeSpan.Parse(attrib.Value);
                                break;

                            case "Interval":
                                this.Interval = TimeSpan.Parse(attrib.Value);
                                break;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Attributes handled before the failing one keep their new values, so the object
                // may be partly updated when false is returned.
                log.Error("PeriodicCondition Deserialize failed", ex);
                return false;
            }
        }
    }
}
