/*
 * Describes reduction work as XML-serializable objects: a ReductionTask holds a ClientLogin and
 * ReductionIntervalGroup items, each group holds ReductionInterval items and two
 * ArchiveParameters, and each interval holds a time range plus video subranges. Writing goes
 * top-down: each container opens a wrapper element and passes the same XmlWriter to its children's
 * Serialize. Reading goes top-down too: each container passes a child XElement to that child
 * type's XElement constructor, which reparses the element text with Deserialize. Two comparers
 * count overlapping ranges as equal, and ReductionConfiguration keeps endpoint settings in an XML
 * file in a shared folder.
 */
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Zendeza.Framework.Reduction
{
    /// <summary>
    /// Equality here is "the two ranges overlap", judged only by whether Clamp gives a non-null
    /// result.
    /// </summary>
    public class RangeIntersectsComparer : IEqualityComparer<Range<DateTime>>
    {
        public bool Equals(Range<DateTime> x, Range<DateTime> y)
        {
            // The result depends on Clamp alone, so the relation holds or fails however Clamp
            // treats touching or nested ranges.
            return x.Clamp(y) != null;
        }

        public int GetHashCode(Range<DateTime> obj)
        {
            // A constant hash sends every pair to Equals in hash-based callers such as Distinct or
            // HashSet, because they only call Equals on matching hashes. Each lookup then compares
            // against every stored item.
            return 0; // all the same as Equals method will take care everything.
        }
    }

    /// <summary>
    /// Same overlap rule as RangeIntersectsComparer, applied to each interval's Range; notes,
    /// trigger and video intervals are ignored.
    /// </summary>
    public class IntervalIntersectsComparer : IEqualityComparer<ReductionInterval>
    {
        public bool Equals(ReductionInterval x, ReductionInterval y)
        {
            // Throws if either interval's Range is null, since Clamp is called on x.Range and
            // given y.Range.
            return x.Range.Clamp(y.Range) != null;
        }

        public int GetHashCode(ReductionInterval obj)
        {
            return 0; // all the same as Equals method will take care everything.
        }
    }

    /// <summary>
    /// Archive connection settings and record identifiers. They are written as child elements named
    /// after the properties, inside a root element named after the type.
    /// </summary>
    public class ArchiveParameters : XmlSerializable
    {
        public string ResourceName { get; set; }
        public string DatabaseName { get; set; }
        public string BasePath { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string ServerName { get; set; }
        public string Provider { get; set; }
        public bool UseSqlAuth { get; set; }

        public int PatientID { get; set; }
        public int ExamID { get; set; }
        public int FileID { get; set; }

        /// <summary>
        /// The element is turned back into text and parsed again. The Deserialize result is
        /// discarded, so a wrongly named or malformed element leaves some or all properties at
        /// their defaults without any error.
        /// </summary>
        public ArchiveParameters(XElement element) // a convenience for deserializing..
        {
            Deserialize(element.ToString());
        }

        public ArchiveParameters() { }

        /// <summary>
        /// When a caller passes a writer, the output goes into that writer and the returned string
        /// is empty, because sw is only attached to a writer created here. Only a null argument
        /// yields the XML text as the return value. The other Serialize methods follow the same
        /// pattern.
        /// </summary>
        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter sw = new StringWriter();

            if (xml == null)
            {
                // Fragment conformance and no declaration let this output sit inside a parent
                // element when the same settings are used higher up.
                xml = XmlWriter.Create(sw, new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                    DoNotEscapeUriAttributes = true,
                    Indent = true
                });
            }


            xml.WriteStartElement(this.GetType().Name);
            xml.WriteElementString("ResourceName", ResourceName);
            xml.WriteElementString("DatabaseName", DatabaseName);
            xml.WriteElementString("BasePath", BasePath);
            xml.WriteElementString("Password", Password);
            xml.WriteElementString("UserName", UserName);
            xml.WriteElementString("ServerName", ServerName);
            xml.WriteElementString("Provider", Provider);
            // bool.ToString writes "True" or "False", which bool.Parse in Deserialize reads back.
            xml.WriteElementString("UseSqlAuth", this.UseSqlAuth.ToString());
            xml.WriteElementString("PatientID", this.PatientID.ToString());
            xml.WriteElementString("ExamID", this.ExamID.ToString());
            xml.WriteElementString("FileID", this.FileID.ToString());



            xml.WriteEndElement();

            // Flush pushes buffered output into the StringWriter before it is read; the writer is
            // left open so a caller-supplied writer can keep going.
            xml.Flush();

            return sw.ToString();
        }

        /// <summary>
        /// Fills this instance from XML whose root is named "ArchiveParameters". Unknown child
        /// elements are skipped and missing ones leave current values. A parse error is printed and
        /// returns false, but properties assigned before the failing element keep their new values.
        /// </summary>
        public override bool Deserialize(string input)
        {
            try
            {
                XDocument doc = XDocument.Parse(input);
                // The string converts to an XName with no namespace, so a root element in any
                // namespace fails this test and the method returns false.
                if (doc.Root.Name == GetType().Name)
                {
                    foreach (XElement element in doc.Root.Elements())
                    {
                        switch (element.Name.LocalName)
                        {
                            case "ResourceName":
                                {
                                    ResourceName = element.Value;
                                    break;
                                }
                            case "DatabaseName":
                                {
                                    DatabaseName = element.Value;
                                    break;
                                }
                            case "BasePath":
                                {
                                    BasePath = element.Value;
                                    break;
                                }
                            case "Password":
                                {
                                    Password = element.Value;
                                    break;
                                }
                            case "UserName":
                                {
                                    UserName = element.Value;
                                    break;
                                }
                            case "ServerName":
                                {
                                    ServerName = element.Value;
                                    break;
                                }
                            case "Provider":
                                {
                                    Provider = element.Value;
                                    break;
                                }
                            case "UseSqlAuth":
                                {
                                    // bool.Parse ignores case and surrounding whitespace; any
                                    // other text throws and lands in the catch below.
                                    UseSqlAuth = bool.Parse(element.Value);
                                    break;
                                }
                            case "PatientID":
                                {
                                    // int.Parse throws on empty or non-numeric text, for example
                                    // an element written as empty, and the catch turns that into
                                    // false.
                                    PatientID = int.Parse(element.Value);
                                    break;
                                }
                            case "ExamID":
                                {
                                    ExamID = int.Parse(element.Value);
                                    break;
                                }
                            case "FileID":
                                {
                                    FileID = int.Parse(element.Value);
                                    break;
                                }
                        }
                    }

                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }
    }

    /// <summary>
    /// Identifies a client: user name, the host the instance was created on, and a fresh Guid per
    /// instance.
    /// </summary>
    [DataContract]
    public class ClientLogin : XmlSerializable
    {
        [DataMember]
        public string Username { get; set; } = "";
        /// <summary>
        /// The private setter still lets Deserialize assign it, so a login read from XML reports
        /// the host that wrote it, not the local machine.
        /// </summary>
        [DataMember]
        public string Hostname { get; private set; } = System.Net.Dns.GetHostName();
        [DataMember]
        public Guid ID { get; set; } = Guid.NewGuid();

        public ClientLogin(string username) { this.Username = username; }

        /// <summary>
        /// Initializers run before this body, so a new Guid and the local host name are generated
        /// first and then replaced by any matching elements.
        /// </summary>
        public ClientLogin(XElement element) // a convenience for deserializing..
        {
            Deserialize(element.ToString());
        }

        /// <summary>
        /// Writes Username, Hostname and ID as child elements of a "ClientLogin" element.
        /// </summary>
        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter sw = new StringWriter();

            if (xml == null)
            {
                xml = XmlWriter.Create(sw, new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                    DoNotEscapeUriAttributes = true,
                    Indent = true
                });
            }

            xml.WriteStartElement(this.GetType().Name);
            xml.WriteElementString("Username", Username);
            xml.WriteElementString("Hostname", Hostname);
            xml.WriteElementString("ID", ID.ToString());
            xml.WriteEndElement();

            xml.Flush();

            return sw.ToString();
        }

        /// <summary>
        /// Reads the three elements by name and ignores others; returns false when the root is not
        /// "ClientLogin" or a value fails to parse.
        /// </summary>
        public override bool Deserialize(string input)
        {
            try
            {
                XDocument doc = XDocument.Parse(input);
                if (doc.Root.Name == GetType().Name)
                {
                    foreach (XElement element in doc.Root.Elements())
                    {
                        switch (element.Name.LocalName)
                        {
                            case "Username":
                                {
                                    Username = element.Value;
                                    break;
                                }
                            case "Hostname":
                                {
                                    Hostname = element.Value;
                                    break;
                                }
                            case "ID":
                                {
                                    // Guid.Parse accepts the hyphenated form written by
                                    // ID.ToString().
                                    ID = System.Guid.Parse(element.Value);
                                    break;
                                }
                        }
                    }

                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }
    }

    /// <summary>
    /// Service endpoint settings, stored with XmlSerializer in reductionConfiguration.xml. The
    /// folder and file path are static and computed once per process.
    /// </summary>
    public class ReductionConfiguration
    {
        public string ConnectionType { get; set; } = "TCP";
        public string Address { get; set; } = "localhost";
        public int Port { get; set; } = 8001;
        public string ServiceName { get; set; } = "ReductionService";

        private static string zendezaFolder = "Zendeza";
        private static string brainQuickEegFolder = "BrainQuickEEG";
        private static string reductionServiceFolder = "ReductionService";

        private static string commonDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        /// <summary>
        /// Uses the parent of the common documents folder. If GetFolderPath returns an empty string
        /// because the folder is unavailable, it falls back to common application data.
        /// </summary>
        private static string publicDocumentPath = commonDocumentsPath.Length > 0 ? new DirectoryInfo(commonDocumentsPath).Parent.FullName : Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Yields publicDocumentPath\Zendeza\BrainQuickEEG\ReductionService.
        /// </summary>
        private static string reductionCofigurationFolder = Path.Combine(publicDocumentPath, zendezaFolder, brainQuickEegFolder, reductionServiceFolder);
        private static string reductionCofigurationFilePath = Path.Combine(reductionCofigurationFolder, "reductionConfiguration.xml");

        public string BaseAddress
        {
            get
            {
                switch (ConnectionType)
                {
                    case "TCP":
                        return String.Format("net.tcp://{0}:{1}/Zendeza", Address, Port);
                    case "HTTP":
                        return String.Format("http://{0}:{1}/Zendeza", Address, Port);
                    case "PIPE":
                        return "net.pipe://" + Address + "/Zendeza";
                    default:
                        return "net.tcp://localhost:8001/Zendeza";
                }
            }
        }

        public string EndpointAddress
        {
            get
            {
                return BaseAddress + "/" + ServiceName;
            }
        }


        /// <summary>
        /// Writes a file holding this instance's defaults only when none exists; an existing file
        /// is not read here. XmlSerializer also calls this constructor while deserializing, so the
        /// check runs then as well.
        /// </summary>
        public ReductionConfiguration()
        {
            if (!File.Exists(reductionCofigurationFilePath))
            {
                Directory.CreateDirectory(reductionCofigurationFolder);
                Serialize();
            }
        }

        /// <summary>
        /// Returns a new instance read from the file instead of updating this one, so callers must
        /// use the returned object.
        /// </summary>
        public ReductionConfiguration Deserialize()
        {
            // XmlSerializer stores only public read/write properties, so the get-only BaseAddress
            // and EndpointAddress and the static path fields are not in the file.
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ReductionConfiguration));
            // FileMode.Open throws FileNotFoundException if the file is missing.
            FileStream fs = new FileStream(reductionCofigurationFilePath, FileMode.Open);
            ReductionConfiguration temp = (ReductionConfiguration)ser.Deserialize(fs);
            fs.Close();
            return temp;
        }

        public void Serialize()
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ReductionConfiguration));
            // FileMode.Create truncates any existing file before writing.
            FileStream fs = new FileStream(reductionCofigurationFilePath, FileMode.Create);
            // The file is written as UTF-16 (Encoding.Unicode), and XmlSerializer detects that
            // when reading it back.
            XmlWriter xw = new XmlTextWriter(fs, System.Text.Encoding.Unicode);
            ser.Serialize(xw, this);
            xw.Close();
            fs.Close();
        }
    }

    /// <summary>
    /// One span of recording time with start and end notes, a trigger label, and the subranges that
    /// have video.
    /// </summary>
    [DataContract]
    public class ReductionInterval : XmlSerializable, IComparable<ReductionInterval>
    {
        [DataMember]
        public Range<DateTime> Range { get; set; }
        [DataMember]
        public string StartNote { get; set; } = "";
        [DataMember]
        public string EndNote { get; set; } = "";
        [DataMember]
        public string Trigger { get; set; }
        [DataMember]
        public List<Range<DateTime>> VideoIntervals { get; set; } = new List<Range<DateTime>>();

        /// <summary>
        /// The caller's list object itself is stored, so later changes by the caller show up here.
        /// A null list makes Serialize throw at its foreach.
        /// </summary>
        public ReductionInterval(Range<DateTime> range, List<Range<DateTime>> videoIntervals)
        {
            Range = range;
            VideoIntervals = videoIntervals;
        }

        /// <summary>
        /// For VideoEEG the whole range becomes the single video interval; for other types the list
        /// stays the empty one from the initializer. Trigger stays null in both cases.
        /// </summary>
        public ReductionInterval(Range<DateTime> range, IntervalDataTypes dataType)
        {
            Range = range;

            if (dataType == IntervalDataTypes.VideoEEG)
                VideoIntervals = new List<Range<DateTime>>() { range };

        }

        /// <summary>
        /// Range stays null if the element cannot be parsed, because the Deserialize result is
        /// discarded.
        /// </summary>
        public ReductionInterval(XElement element) // a convenience for deserializing..
        {
            Deserialize(element.ToString());
        }

        /// <summary>
        /// Lets List.Sort order intervals by Range alone; throws if either Range is null.
        /// </summary>
        public int CompareTo(ReductionInterval i)
        {
            return this.Range.CompareTo(i.Range);
        }

        public override string ToString()
        {
            return String.Format(@"{0} : {1}", Range, Trigger);
        }

        /// <summary>
        /// Writes the interval as attributes on one element, with one VideoInterval child element
        /// per video range.
        /// </summary>
        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter sw = new StringWriter();

            if (xml == null)
            {
                xml = XmlWriter.Create(sw, new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                    DoNotEscapeUriAttributes = true,
                    Indent = true
                });
            }

            xml.WriteStartElement(this.GetType().Name);
            xml.WriteAttributeString("StartNote", StartNote);
            xml.WriteAttributeString("EndNote", EndNote);
            // The "o" round-trip format keeps full tick precision and marks the Kind. A Utc value
            // ends in "Z", and DateTime.Parse in Deserialize reads it back as the equivalent local
            // time.
            xml.WriteAttributeString("Min", Range.Min.ToString("o"));
            xml.WriteAttributeString("Max", Range.Max.ToString("o"));
            xml.WriteAttributeString("Trigger", Trigger);

            foreach (Range<DateTime> videoInterval in VideoIntervals)
            {
                xml.WriteStartElement("VideoInterval");
                xml.WriteAttributeString("Min", videoInterval.Min.ToString("o"));
                xml.WriteAttributeString("Max", videoInterval.Max.ToString("o"));
                xml.WriteEndElement();
            }

            xml.WriteEndElement();

            xml.Flush();

            return sw.ToString();
        }

        /// <summary>
        /// Every attribute is required: a missing one gives a null from Attribute(), and reading
        /// its Value throws. The catch then returns false, but notes or Range set before that point
        /// remain.
        /// </summary>
        public override bool Deserialize(string input)
        {
            try
            {
                XDocument doc = XDocument.Parse(input);
                if (doc.Root.Name == GetType().Name)
                {
                    StartNote = doc.Root.Attribute(XName.Get("StartNote")).Value;
                    EndNote = doc.Root.Attribute(XName.Get("EndNote")).Value;
                    Range = new Range<DateTime>(DateTime.Parse(doc.Root.Attribute(XName.Get("Min")).Value), DateTime.Parse(doc.Root.Attribute(XName.Get("Max")).Value));
                    Trigger = doc.Root.Attribute(XName.Get("Trigger")).Value;

                    // A fresh list replaces any earlier one, so repeated calls do not build up
                    // video intervals.
                    VideoIntervals = new List<Range<DateTime>>();

                    // Every child element is taken as a video interval regardless of its name, and
                    // each must carry Min and Max.
                    foreach (XElement element in doc.Root.Elements())
                    {
                        Range<DateTime> range = new Range<DateTime>(DateTime.Parse(element.Attribute(XName.Get("Min")).Value), DateTime.Parse(element.Attribute(XName.Get("Max")).Value));

                        VideoIntervals.Add(range);
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }
    }

    public static class ReductionIntervalExtensions
    {
        /// <summary>
        /// The argument here is a lambda, so LINQ's Select is used, not the overload below. The
        /// projected ranges go with overall to the Invert that takes a range list, and its result
        /// is copied into a new list.
        /// </summary>
        public static List<Range<DateTime>> Invert(this List<ReductionInterval> input, Range<DateTime> overall)
        {
            return input.Select(s => s.Range).ToList().Invert(overall).ToList();
        }

        /// <summary>
        /// Keeps, in their original order, the intervals whose Range gives a non-null Clamp against
        /// overall. Only a call with a Range argument reaches this overload; calls with a lambda
        /// still go to LINQ.
        /// </summary>
        public static List<ReductionInterval> Select(this List<ReductionInterval> input, Range<DateTime> overall)
        {
            return input.Where(s => s.Range.Clamp(overall) != null).ToList();
        }
    }

    /// <summary>
    /// Intervals that share a protocol name, comment and date-time modes, a Combine flag, and
    /// source and destination archive settings.
    /// </summary>
    public class ReductionIntervalGroup : XmlSerializable
    {
        public ReductionIntervalGroup() { }

        public ReductionIntervalGroup(XElement element) // a convenience for deserializing..
        {
            Deserialize(element.ToString());
        }

        [DataMember]
        public string ProtocolName { get; set; }
        [DataMember]
        public ExamCommentModes ExamCommentMode { get; set; }
        [DataMember]
        public ExamDateTimeModes ExamDateTimeMode { get; set; }

        [DataMember]
        public ReductionInterval[] Intervals { get; set; }

        [DataMember]
        public ArchiveParameters SourceArchiveParameters { get; set; }

        [DataMember]
        public ArchiveParameters DestinationArchiveParameters { get; set; }
        [DataMember]
        public bool Combine { get; set; }

        /// <summary>
        /// Reads child elements by name and ignores unknown ones. A failure inside an interval or
        /// archive child does not reach this catch, because those constructors swallow their own
        /// errors.
        /// </summary>
        public override bool Deserialize(string input)
        {
            try
            {
                XDocument doc = XDocument.Parse(input);
                if (doc.Root.Name == GetType().Name)
                {
                    foreach (XElement element in doc.Root.Elements())
                    {
                        switch (element.Name.LocalName)
                        {
                            case "ProtocolName":
                                {
                                    ProtocolName = element.Value;
                                    break;
                                }
                            case "ExamCommentMode":
                                {
                                    // Enum.Parse accepts the names written by ToString, compares
                                    // case-sensitively, and also accepts numeric text.
                                    ExamCommentMode = (ExamCommentModes)Enum.Parse(typeof(ExamCommentModes), element.Value);
                                    break;
                                }
                            case "ExamDateTimeMode":
                                {
                                    ExamDateTimeMode = (ExamDateTimeModes)Enum.Parse(typeof(ExamDateTimeModes), element.Value);
                                    break;
                                }
                            case "Combine":
                                {
                                    Combine = bool.Parse(element.Value);
                                    break;
                                }
                            case "Intervals":
                                {
                                    // The array is sized from the child count. ElementAt(i) walks
                                    // the children from the start on each pass.
                                    Intervals = new ReductionInterval[element.Elements().Count()];
                                    for (int i = 0; i < Intervals.Count(); ++i)
                                    {
                                        // An interval that fails to parse stays in the array with
                                        // whatever fields it managed to set.
                                        Intervals[i] = new ReductionInterval(element.Elements().ElementAt(i));
                                    }
                                    break;
                                }
                            case "SourceArchiveParameters":
                                {
                                    // First() takes the first descendant, which is the
                                    // ArchiveParameters element written inside the wrapper. An
                                    // empty wrapper throws InvalidOperationException, and the
                                    // catch returns false.
                                    SourceArchiveParameters = new ArchiveParameters(element.Descendants().First());
                                    break;
                                }
                            case "DestinationArchiveParameters":
                                {
                                    DestinationArchiveParameters = new ArchiveParameters(element.Descendants().First());
                                    break;
                                }
                        }
                    }

                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Intervals, SourceArchiveParameters and DestinationArchiveParameters must all be
        /// non-null, or this throws NullReferenceException without a catch.
        /// </summary>
        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter sw = new StringWriter();

            if (xml == null)
            {
                xml = XmlWriter.Create(sw, new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                    DoNotEscapeUriAttributes = true,
                    Indent = true
                });
            }

            xml.WriteStartElement(this.GetType().Name);
            xml.WriteElementString("ProtocolName", ProtocolName);
            xml.WriteElementString("ExamCommentMode", ExamCommentMode.ToString());
            xml.WriteElementString("ExamDateTimeMode", ExamDateTimeMode.ToString());
            xml.WriteElementString("Combine", this.Combine.ToString());

            xml.WriteStartElement("Intervals");
            foreach (ReductionInterval dataPackage in Intervals)
            {
                // The child writes into the shared writer, so its returned string is empty and is
                // not used.
                dataPackage.Serialize(xml);
            }
            xml.WriteEndElement();

            // The wrapper element names match the case labels in Deserialize, which then reads the
            // wrapped ArchiveParameters element back.
            xml.WriteStartElement("SourceArchiveParameters");
            SourceArchiveParameters.Serialize(xml);
            xml.WriteEndElement();

            xml.WriteStartElement("DestinationArchiveParameters");
            this.DestinationArchiveParameters.Serialize(xml);
            xml.WriteEndElement();

            xml.WriteEndElement();

            xml.Flush();

            return sw.ToString();
        }
    }

    /// <summary>
    /// A job owned by a ClientLogin, with interval groups, status, progress, error details and
    /// counts. Serialize writes only ID, Owner, Groups and Files, so the names, recording times,
    /// status, progress, error and counts are not in the XML and keep their defaults after
    /// Deserialize.
    /// </summary>
    [DataContract]
    public class ReductionTask : XmlSerializable
    {
        [DataMember]
        public ClientLogin Owner { get; set; }
        [DataMember]
        public Guid ID { get; set; } = Guid.NewGuid();
        [DataMember]
        public string FirstName { get; set; } = "";
        [DataMember]
        public string LastName { get; set; } = "";
        [DataMember]
        public DateTime RecordingStart { get; set; } = DateTime.MinValue;
        [DataMember]
        public DateTime RecordingEnd { get; set; } = DateTime.MaxValue;
        [DataMember]
        public ReductionIntervalGroup[] Groups { get; set; }
        [DataMember]
        public ReductionStatus Status { get; set; }
        [DataMember]
        public double Progress { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; } = "";
        /// <summary>
        /// Without DataMember this flag is left out of data-contract serialization; it is also
        /// absent from the XML methods.
        /// </summary>
        public bool Acknowledge { get; set; }
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public ulong NumberOfSamples { get; set; }
        [DataMember]
        public uint NumberOfSections { get; set; }
        [DataMember]
        public uint NumberOfVideos { get; set; }
        [DataMember]
        public uint NumberOfFiles { get; set; }

        /// <summary>
        /// The initializer runs before the XElement constructor calls Deserialize, so Files is
        /// non-null when Deserialize clears it.
        /// </summary>
        [DataMember]
        public List<string> Files = new List<string>();

        /// <summary>
        /// ID gets a new Guid from its initializer. Groups stays null until it is assigned, and
        /// Serialize throws on a null Groups.
        /// </summary>
        public ReductionTask(string username)
        {
            Owner = new ClientLogin(username);
        }

        /// <summary>
        /// Owner and Groups stay null unless the element contains Owner and Groups children.
        /// </summary>
        public ReductionTask(XElement element) // a convenience for deserializing..
        {
            Deserialize(element.ToString());
        }

        public void PrepareArchiveComponents(Domain.Archive.Entities.Resource resource, List<int> examids, int fileid)
        { }


        public override string ToString()
        {
            string val = "ID         = " + ID.ToString() + "\n"
                + "Status     = " + Status.ToString() + "\n"
                + "Progress   = " + Progress.ToString() + "\n";

            return val;
        }

        /// <summary>
        /// Owner and Groups must be non-null. A null or empty Files still writes an empty Files
        /// element, so an empty list is read back.
        /// </summary>
        public override string Serialize(XmlWriter xml = null)
        {
            StringWriter sw = new StringWriter();

            if (xml == null)
            {
                xml = XmlWriter.Create(sw, new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                    DoNotEscapeUriAttributes = true,
                    Indent = true
                });
            }

            xml.WriteStartElement(this.GetType().Name);
            {
                xml.WriteElementString("ID", ID.ToString());

                xml.WriteStartElement("Owner");
                {
                    // Owner writes its own ClientLogin element inside the Owner wrapper;
                    // Deserialize reads it back as the wrapper's first child.
                    Owner.Serialize(xml);
                }
                xml.WriteEndElement();

                xml.WriteStartElement("Groups");
                foreach (ReductionIntervalGroup group in Groups)
                {
                    group.Serialize(xml);
                }
                xml.WriteEndElement();

                xml.WriteStartElement("Files");

                if (Files != null && Files.Count > 0)
                {

                    foreach (string file in Files)
                    {
                        xml.WriteElementString("file", file);
                    }
                }
                xml.WriteEndElement();

            }
            xml.WriteEndElement();

            xml.Flush();

            return sw.ToString();
        }

        /// <summary>
        /// Reads ID, Owner, Groups and Files by name and ignores any other elements. It returns
        /// false when the root is not "ReductionTask" or a value fails, and anything assigned
        /// before the failure remains.
        /// </summary>
        public override bool Deserialize(string input)
        {
            try
            {
                XDocument doc = XDocument.Parse(input);
                if (doc.Root.Name == GetType().Name)
                {
                    foreach (XElement element in doc.Root.Elements())
                    {
                        switch (element.Name.LocalName)
                        {
                            case "ID":
                                {
                                    ID = Guid.Parse(element.Value);
                                    break;
                                }
                            case "Owner":
                                {
                                    Owner = new ClientLogin(element.Elements().First());
                                    break;
                                }
                            case "Groups":
                                {
                                    Groups = new ReductionIntervalGroup[element.Elements().Count()];
                                    for (int i = 0; i < Groups.Count(); ++i)
                                    {
                                        Groups[i] = new ReductionIntervalGroup(element.Elements().ElementAt(i));
                                    }
                                    break;
                                }
                            case "Files":
                                {
                                    // Clearing first keeps a second Deserialize from appending to
                                    // files left from an earlier read.
                                    Files.Clear();
                                    for (int i = 0; i < element.Elements().Count(); ++i)
                                    {
                                        // Every child of Files is taken as a file name regardless
                                        // of its element name.
                                        Files.Add(element.Elements().ElementAt(i).Value);
                                    }
                                    break;
                                }
                        }
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }
    }

    /// <summary>
    /// Implements basic xml operations for operation object
    /// </summary>
    [DataContract]
    public abstract class XmlSerializable
    {
        #region XML Operations
        /// <summary>
        /// In the subclasses here, a null writer makes Serialize build its own fragment writer and
        /// return the XML. A supplied writer receives the element and an empty string is returned.
        /// </summary>
        public abstract string Serialize(XmlWriter xml = null);
        /// <summary>
        /// In the subclasses here, the return is true only when the root element is named after the
        /// concrete type and parsing finishes without an exception.
        /// </summary>
        public abstract bool Deserialize(string input);
        #endregion

    }
}
