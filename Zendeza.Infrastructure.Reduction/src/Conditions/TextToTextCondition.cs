/*
 * Selects spans that run from a marker matching StartText to the next later marker matching
 * EndText. The outer loop looks for a start marker. From that point the inner loop looks for the
 * first end marker that follows it. Each pair gives a range from the start's Begin minus Before to
 * the end's Begin plus After, tagged with the start marker's text. After a pair is found, scanning
 * resumes after the end marker. Matching uses the same three modes as TextCondition, and the
 * settings are kept as the attributes of one XML element.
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
    public class TextToTextCondition : ReductionCondition
    {
        public string StartText { get; set; } = "Start Text";
        public string EndText { get; set; } = "End Text";
        /// <summary>
        /// Both margins default to zero, so a span runs exactly from the start marker to the end
        /// marker.
        /// </summary>
        public TimeSpan Before { get; set; } = TimeSpan.Zero;
        public TimeSpan After { get; set; } = TimeSpan.Zero;
        public TextToTextCondition()
             : base(null)
        {
        }
        public TextToTextCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }
        public override string Name
        {
            get
            {
                return "Text to Text Condition";
            }
        }
        public TextMatchModes MatchMode { get; set; }

        public override List<Selection> MakeSelections(EegService eeg)
        {
            List<Selection> list = new List<Selection>();
            // Pairs are found by position in the list, so the result depends on the order in which
            // the event service returns the events.
            var markers = new List<Zendeza.Domain.Entities.EventMarker>(eeg.EventService.GetAllEvents());
            for (int i = 0; i < markers.Count; i++)
            {
                if (!string.IsNullOrEmpty(markers[i].Text))
                {
                    try
                    {
                        switch (MatchMode)
                        {
                            case TextMatchModes.Exact:
                                if (!MakeMatchExact(markers[i], this.StartText))
                                {
                                    // This continue applies to the enclosing for loop, not to the
                                    // switch, so a marker that does not match moves the scan on to
                                    // the next i.
                                    continue;
                                }
                                break;
                            case TextMatchModes.Simple:
                                if (!MakeMatchSimple(markers[i], this.StartText))
                                {
                                    continue;
                                }
                                break;
                            case TextMatchModes.Advanced:
                                if (!MakeMatchAdvanced(markers[i], this.StartText))
                                {
                                    continue;
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Condition parameters (StartText) is invalid, condition will be ignored.", ex);
                        // An invalid start pattern drops every selection and ends the whole
                        // condition at once.
                        return new List<Selection>();
                    }

                    // The search for an end starts after the start marker. A marker therefore
                    // never closes its own span, even when StartText and EndText are the same.
                    for (int j = i + 1; j < markers.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(markers[j].Text))
                        {
                            try
                            {
                                switch (MatchMode)
                                {
                                    case TextMatchModes.Exact:
                                        if (!MakeMatchExact(markers[j], this.EndText))
                                        {
                                            // This continue applies to the inner loop, so the
                                            // search goes on to the next later marker until one
                                            // matches EndText.
                                            continue;
                                        }
                                        break;
                                    case TextMatchModes.Simple:
                                        if (!MakeMatchSimple(markers[j], this.EndText))
                                        {
                                            continue;
                                        }
                                        break;
                                    case TextMatchModes.Advanced:
                                        if (!MakeMatchAdvanced(markers[j], this.EndText))
                                        {
                                            continue;
                                        }
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error("Condition parameters (EndText) is invalid, condition will be ignored.", ex);
                                return new List<Selection>();
                            }
                            // For example, a start marker at 10:00:00 and an end marker at
                            // 10:05:00, with Before of 10 seconds and After of zero, give
                            // 09:59:50–10:05:00.
                            list.Add(new Selection(new Range<DateTime>(markers[i].Begin - this.Before, markers[j].Begin + this.After), markers[i].Text));
                            // Setting i to j makes the outer loop's i++ resume after the end
                            // marker, so markers inside the span are not used as new starts. If no
                            // end marker is found, no selection is added and the scan continues at
                            // i+1.
                            i = j;
                            break;
                        }
                    }
                }
            }

            list.CombineIntersections();
            return list;
        }
        private bool MakeMatchExact(Zendeza.Domain.Entities.EventMarker marker, string text)
        {
            // Exact matching compares both texts in lower case using the current culture.
            return (marker.Text.ToLower() == text.ToLower());
        }
        private bool MakeMatchSimple(Zendeza.Domain.Entities.EventMarker marker, string text)
        {
            return Regex.IsMatch(marker.Text, ReductionTaskHelper.WildCardRegexRule(text));
        }
        private bool MakeMatchAdvanced(Zendeza.Domain.Entities.EventMarker marker, string text)
        {
            // The configured text is used as the regular expression without any change. A
            // malformed pattern throws, and the caller's catch handles it.
            return Regex.IsMatch(marker.Text, text);
        }
        public override ReductionCondition Duplicate()
        {
            // Makes an independent copy of all six settings.
            return new TextToTextCondition
            {
                Before = this.Before,
                After = this.After,
                MatchMode = this.MatchMode,
                StartText = this.StartText,
                EndText = this.EndText,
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
            // Both texts are written as attributes, so a span condition is restored with the same
            // two patterns.
            xml.WriteAttributeString("StartText", this.StartText);
            xml.WriteAttributeString("EndText", this.EndText);

            xml.WriteEndElement();
            xml.Flush();
            return strWriter.ToString();
        }

        public override bool Deserialize(string input)
        {
            try
            {
                XDocument xml = XDocument.Parse(input);
                // A root element with a different name returns false and leaves all settings
                // unchanged.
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
                                this.MatchMode = (TextMatchModes)Enum.Parse(typeof(TextMatchModes), attrib.Value);
                                break;

                            case "StartText":
                                this.StartText = attrib.Value;
                                break;

                            case "EndText":
                                this.EndText = attrib.Value;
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
                log.Error("TextToTextCondition Deserialize failed", ex);
                return false;
            }
        }
    }
}
