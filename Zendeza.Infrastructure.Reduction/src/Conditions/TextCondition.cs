/*
 * Selects a time window around each event marker whose text matches a configured pattern.
 * MakeSelections goes through all events and uses the helper for the current MatchMode. Each match
 * gives a range from the marker's Begin minus Before to its Begin plus After, with the marker text
 * stored as the trigger. The windows are then passed through CombineIntersections. Serialize and
 * Deserialize keep the settings as the attributes of one XML element.
 */
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    /// <summary>
    /// Exact compares both texts in lower case. Simple converts the pattern with
    /// ReductionTaskHelper.WildCardRegexRule before matching. Advanced uses the pattern directly as
    /// a regular expression.
    /// </summary>
    public enum TextMatchModes
    {
        Exact,
        Simple,
        Advanced
    }
    public class TextCondition : ReductionCondition
    {
        public string Text { get; set; } = "Text";
        /// <summary>
        /// Time taken before the marker's Begin. After extends the window past the marker's Begin
        /// in the same way.
        /// </summary>
        public TimeSpan Before { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan After { get; set; } = TimeSpan.FromSeconds(30);
        public TextCondition()
             : base(null)
        {
        }
        public TextCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }
        public override string Name
        {
            get
            {
                return "Text Condition";
            }
        }
        /// <summary>
        /// Defaults to Exact, the first enum value.
        /// </summary>
        public TextMatchModes MatchMode { get; set; }

        public override List<Selection> MakeSelections(EegService eeg)
        {
            List<Selection> list = new List<Selection>();

            // Without text there is nothing to match, so the result is empty.
            if (string.IsNullOrWhiteSpace(Text))
            {
                return list;
            }
            // When both margins are zero the window would be a single instant, so no selections
            // are made.
            if (Before == TimeSpan.Zero && After == TimeSpan.Zero)
            {
                return list;
            }

            var markers = new List<Zendeza.Domain.Entities.EventMarker>(eeg.EventService.GetAllEvents());
            for (int i = 0; i < markers.Count; i++)
            {
                // Markers with null or empty text are skipped before any match helper runs,
                // because those helpers call ToLower or Regex on the text.
                if (!string.IsNullOrEmpty(markers[i].Text))
                {
                    try
                    {
                        switch (MatchMode)
                        {
                            case TextMatchModes.Exact:
                                if (MakeMatchExact(markers[i], out Selection sel1))
                                {
                                    list.Add(sel1);
                                }
                                break;
                            case TextMatchModes.Simple:
                                if (MakeMatchSimple(markers[i], out Selection sel2))
                                {
                                    list.Add(sel2);
                                }
                                break;
                            case TextMatchModes.Advanced:
                                if (MakeMatchAdvanced(markers[i], out Selection sel3))
                                {
                                    list.Add(sel3);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception, such as an invalid regular expression in Advanced mode,
                        // throws away the list collected so far. The loop then goes on to the next
                        // marker. With an invalid pattern every marker throws, so the result ends
                        // up empty.
                        log.Error("Condition parameters are invalid, condition will be ignored.", ex);
                        list = new List<Selection>();
                    }
                }
            }

            list.CombineIntersections();
            return list;
        }
        private bool MakeMatchExact(Zendeza.Domain.Entities.EventMarker marker, out Selection selection)
        {
            selection = default(Selection);
            // Both sides are lowered with the current culture, so "EYES OPEN" matches "eyes open".
            if (marker.Text.ToLower() == Text.ToLower())
            {
                // For example, a marker at 12:00:00 with Before and After of 30 seconds gives
                // 11:59:30–12:00:30.
                selection.Range = new Range<DateTime>(marker.Begin - Before, marker.Begin + After);
                selection.Trigger = marker.Text;
                return true;
            }
            return false;
        }
        private bool MakeMatchSimple(Zendeza.Domain.Entities.EventMarker marker, out Selection selection)
        {
            selection = default(Selection);
            // The configured text is turned into a pattern by the helper, and the match is then
            // made against the marker text.
            if (Regex.IsMatch(marker.Text, ReductionTaskHelper.WildCardRegexRule(Text)))
            {
                selection.Range = new Range<DateTime>(marker.Begin - Before, marker.Begin + After);
                selection.Trigger = marker.Text;
                return true;
            }
            return false;
        }
        private bool MakeMatchAdvanced(Zendeza.Domain.Entities.EventMarker marker, out Selection selection)
        {
            selection = default(Selection);
            // Regex.IsMatch succeeds on a match anywhere in the text unless the pattern is
            // anchored, so the pattern "Eye" also matches "Eyes open".
            if (Regex.IsMatch(marker.Text, Text))
            {
                selection.Range = new Range<DateTime>(marker.Begin - Before, marker.Begin + After);
                selection.Trigger = marker.Text;
                return true;
            }
            return false;
        }
        public override ReductionCondition Duplicate()
        {
            return new TextCondition
            {
                Before = this.Before,
                After = this.After,
                MatchMode = this.MatchMode,
                Text = this.Text,
                DataType = this.DataType
            };
        }

        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter strWriter = new StringWriter();
            if (xml == null)
            {
                xml = XmlWriter.Create(strWriter, new XmlWriterSettings() { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment, DoNotEscapeUriAttributes = true, Indent = true });
            }
            xml.WriteStartElement(this.GetType().Name);

            xml.WriteAttributeString("DataType", this.DataType.ToString());
            xml.WriteAttributeString("Before", this.Before.ToString());
            xml.WriteAttributeString("After", this.After.ToString());
            xml.WriteAttributeString("MatchMode", this.MatchMode.ToString());
            // Text is written as an attribute value, and XmlWriter escapes any markup characters
            // in it.
            xml.WriteAttributeString("Text", this.Text);

            xml.WriteEndElement();
            xml.Flush();
            return strWriter.ToString();
        }

        public override bool Deserialize(string input)
        {
            try
            {
                XDocument xml = XDocument.Parse(input);
                // The root element must carry this type's name; otherwise the method returns false
                // and no property changes.
                if (xml.Root.Name == this.GetType().Name)
                {
                    foreach (XAttribute attrib in xml.Root.Attributes())
                    {
                        switch (attrib.Name.LocalName)
                        {
                            case "DataType":
                                this.DataType = (IntervalDataTypes)Enum.Parse(typeof(IntervalDataTypes), attrib.Value);
                                break;

                            case "Before":
                                this.Before = TimeSpan.Parse(attrib.Value);
                                break;

                            case "After":
                                this.After = TimeSpan.Parse(attrib.Value);
                                break;

                            case "MatchMode":
                                // Enum.Parse is case-sensitive here. An unknown mode name throws
                                // and is caught below.
                                this.MatchMode = (TextMatchModes)Enum.Parse(typeof(TextMatchModes), attrib.Value);
                                break;

                            case "Text":
                                this.Text = attrib.Value;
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
                // A failure is logged and reported as false. Attributes read before the error keep
                // their new values.
                log.Error("TextCondition Deserialize failed", ex);
                return false;
            }
        }
    }
}
