using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Zendeza.Framework.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Infrastructure.Reduction
{
    /// <summary>
    /// A named set of reduction conditions and how the reduced exam is described.
    /// </summary>
    public class ReductionProtocol
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = "";
        public string StartNote { get; set; } = "";
        public string EndNote { get; set; } = "";
        public bool Combine { get; set; }
        public ExamDateTimeModes ExamDateTimeMode { get; set; }
        public ExamCommentModes ExamCommentMode { get; set; }
        [XmlIgnore]
        public List<ReductionCondition> Conditions { get; set; } = new List<ReductionCondition>();

        /// <summary>
        /// The conditions in the protocol file, each in its own XML form.
        /// </summary>
        [XmlAnyElement("Conditions")]
        public XElement ConditionsXml
        {
            get { return new XElement("Conditions", Conditions.Select(c => XElement.Parse(c.Serialize()))); }
            set { Conditions = value.Elements().Select(ReductionCondition.Create).ToList(); }
        }

        public SettingScopes Source { get; set; }

        /// <summary>
        /// The protocols stored in the file, none when there is no file.
        /// </summary>
        public static List<ReductionProtocol> Load(string path)
        {
            if (!File.Exists(path))
            {
                return new List<ReductionProtocol>();
            }
            using (var stream = File.OpenRead(path))
            {
                return (List<ReductionProtocol>)new XmlSerializer(typeof(List<ReductionProtocol>)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Stores the protocols, with their conditions, in the file.
        /// </summary>
        public static void Save(string path, IEnumerable<ReductionProtocol> protocols)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(List<ReductionProtocol>)).Serialize(stream, protocols.ToList());
            }
        }

        /// <summary>
        /// A copy with its own conditions and a new ID.
        /// </summary>
        public ReductionProtocol Duplicate()
        {
            return new ReductionProtocol
            {
                Name = Name,
                StartNote = StartNote,
                EndNote = EndNote,
                Combine = Combine,
                ExamDateTimeMode = ExamDateTimeMode,
                ExamCommentMode = ExamCommentMode,
                Conditions = Conditions.Select(c => c.Duplicate()).ToList(),
                Source = Source
            };
        }
    }
}
