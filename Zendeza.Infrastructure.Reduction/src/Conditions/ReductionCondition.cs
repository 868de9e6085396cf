/*
 * Base type for conditions that turn an EEG service's data into time selections, and a factory
 * that builds the matching concrete condition from an XML element. Create chooses the type by the
 * element's local name, which is the name each Serialize writes through GetType().Name. The chosen
 * type's XElement constructor then reads the attributes itself.
 */
using Common.Logging;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Reduction;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    public abstract class ReductionCondition : XmlSerializable
    {
        /// <summary>
        /// A single static logger is shared by every subclass. It reports failed deserialization
        /// and invalid match patterns.
        /// </summary>
        internal static readonly ILog log = LogManager.GetLogger("filelogger");

        public abstract string Name { get; }
        public abstract List<Selection> MakeSelections(EegService eeg);
        public abstract ReductionCondition Duplicate();

        /// <summary>
        /// The element is not read here; each subclass passes it on to its own Deserialize.
        /// </summary>
        public ReductionCondition(XElement element)
        {
        }

        public virtual IntervalDataTypes DataType { get; set; }
        /// <summary>
        /// Names are compared exactly and case-sensitively. Any name not in the list throws an
        /// XmlException with no message, so callers must handle that exception for unknown or
        /// misspelled elements.
        /// </summary>
        public static ReductionCondition Create(XElement element)
        {
            if (element.Name.LocalName == "AllCondition")
            {
                return new AllCondition(element);
            }
            else if (element.Name.LocalName == "ExamEndCondition")
            {
                return new ExamEndCondition(element);
            }
            else if (element.Name.LocalName == "ExamStartCondition")
            {
                return new ExamStartCondition(element);
            }
            else if (element.Name.LocalName == "InstantEventMarkerCondition")
            {
                return new InstantEventMarkerCondition(element);
            }
            else if (element.Name.LocalName == "IntervalEventMarkerCondition")
            {
                return new IntervalEventMarkerCondition(element);
            }
            else if (element.Name.LocalName == "PeriodicCondition")
            {
                return new PeriodicCondition(element);
            }
            else if (element.Name.LocalName == "TextCondition")
            {
                return new Conditions.TextCondition(element);
            }
            else if (element.Name.LocalName == "TextToTextCondition")
            {
                return new Conditions.TextToTextCondition(element);
            }

            throw new System.Xml.XmlException();
        }
    }
}
