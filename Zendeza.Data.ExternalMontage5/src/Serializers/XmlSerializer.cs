/*
 * Converts an XML file of montages to and from Montage objects: a Montages root carrying Version
 * and Guid attributes, holding Montage elements, each with a BaseTime, master settings, GroupNames
 * and MontageLines. Deserialize opens the file and hands the reader down a chain of Read methods
 * (montages, then montage, then its lines, then each line's derivation and filters). Every Read
 * method is entered with the reader on its own start element and leaves it past that element's end
 * tag, so the caller's loop can resume with the next sibling. Serialize writes the same structure
 * through matching Write methods. The header travels out of Deserialize and back into Serialize,
 * so the file's Guid and Version survive a load and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zendeza.Data.Common;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Infrastructure.EegCommon.General;

namespace Zendeza.Data.ExternalMontage5.Serializers
{
	/// <summary>
	/// Serializer to read ExternalMontage xml file
	/// </summary>
	internal class XmlSerializer : SerializerBase<Montage>
	{
		#region Constants
		/// <summary>
		/// Version written when a file has no Version attribute on read, or when no header exists
		/// on write.
		/// </summary>
		private const string currentVersion = "1.00";
		#endregion Constants
		#region Private Methods
		#region Deserialization
		/// <summary>
		/// Reads the <see cref="BaseTime"/>
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>returns base time.</returns>
		private static BaseTime ReadBaseTime(XmlReader reader)
		{
			reader.MoveToContent();
			// Reads attributes only and does not advance the reader; the caller's loop moves on.
			// With IsPageSpeed="true" and PageSpeedCmSec="3" the result is BaseTime(3); with
			// "false", TimeInterval such as "PT10S" is parsed as an ISO 8601 duration and the page
			// speed attribute is ignored.
			if (XmlConvert.ToBoolean(reader.GetAttribute("IsPageSpeed")))
			{
				return new BaseTime(XmlConvert.ToDecimal(reader.GetAttribute("PageSpeedCmSec")));
			}
			else
			{
				return new BaseTime(XmlConvert.ToTimeSpan(reader.GetAttribute("TimeInterval")));
			}
		}

		/// <summary>
		/// Reads the List&lt;<see cref="string"/>&gt; that keep <see cref="Montage"/> GroupNames
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>group names</returns>
		private static List<string> ReadGroupNames(XmlReader reader)
		{
			var result = new List<string>();
			reader.MoveToContent();
			// A self-closing GroupNames has no children, so the reader is stepped past it and an
			// empty list is returned.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return result;
			}
			while (!reader.EOF)
			{
				// Same loop as the other readers: Read moves to the next node, and IsStartElement
				// first moves past whitespace, so a false result means this element's end tag has
				// been reached.
				reader.Read();
				if (!reader.IsStartElement())
				{
					// Steps past the end tag so the caller continues after the GroupNames element.
					reader.Read();
					break;
				}
				// An empty child with no attributes carries no value, so it is passed over without
				// changing the result.
				if (reader.IsEmptyElement && !reader.HasAttributes)
				{
					continue;
				}
				reader.MoveToContent();
				if (reader.Name == "GroupName")
				{
					// Reading the content also moves the reader past this GroupName's end tag.
					result.Add(reader.ReadElementContentAsString());
				}
				else
				{
					// Unknown children are skipped whole, so extra elements in the file do not
					// break reading.
					reader.Skip();
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the <see cref="MontageLine"/> derivation
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <param name="line">the montage line.</param>
		private static void ReadDerivation(XmlReader reader, MontageLine line)
		{
			// Both electrode IDs are attributes of the MontageLine element itself; Convert.ToInt64
			// gives 0 for a missing (null) attribute.
			line.InvNotInvElectrodeIDs = new Tuple<long, long>(Convert.ToInt64(reader.GetAttribute("InvID")),
									Convert.ToInt64(reader.GetAttribute("NotInvID")));
		}

		/// <summary>
		/// Reads the <see cref="MontageLine"/> filter settings
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <param name="line">the montage line.</param>
		private static void ReadFiltersSettings(XmlReader reader, MontageLine line)
		{
			reader.MoveToContent();

			// An empty Filters element clears every filter setting on the line: both cutoffs
			// become 0 and both types None.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				line.HighPassCutoffFrequency = 0m;
				line.LowPassCutoffFrequency = 0m;
				line.FilterType = Framework.Filtering.Types.FilterType.None;
				line.NotchType = Framework.Filtering.Types.NotchType.None;
				return;
			}

			while (!reader.EOF)
			{
				reader.Read();
				if (!reader.IsStartElement())
				{
					reader.Read();
					break;
				}
				if (reader.IsEmptyElement && !reader.HasAttributes)
					continue;
				reader.MoveToContent();
				switch (reader.Name)
				{
					case "FilterType":
						// Enum.Parse matches the member name written by WriteFiltersSettings and
						// throws on an unknown name.
						line.FilterType = (Framework.Filtering.Types.FilterType)Enum.Parse(typeof(Framework.Filtering.Types.FilterType), reader.ReadElementContentAsString());
						break;
					case "HighPassCutoffFrequency":
						//WCFBN-895 if a rounded value is inserted when importing, find the nearest available High Pass filter
						line.HighPassCutoffFrequency = Globals.FindNearestHighPassFilter(reader.ReadElementContentAsDecimal());
						break;
					case "LowPassCutoffFrequency":
						//WCFBN-895 if a rounded value is inserted when importing, find the nearest available Low Pass filter
						line.LowPassCutoffFrequency = Globals.FindNearestLowPassFilter(reader.ReadElementContentAsDecimal());
						break;
					case "NotchType":
						line.NotchType = (Framework.Filtering.Types.NotchType)Enum.Parse(typeof(Framework.Filtering.Types.NotchType), reader.ReadElementContentAsString());
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Reads the <see cref="MontageLine"/> 
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>montage ine</returns>
		private static MontageLine ReadMontageLine(XmlReader reader)
		{
			var result = new MontageLine();
			reader.MoveToContent();
			// This ID is provisional; ReadMontageLines overwrites it with the line's position
			// after sorting.
			result.ID = Convert.ToInt64(reader.GetAttribute("ID"));
			// Must run while the reader is still on the MontageLine start element, because the
			// derivation lives in its attributes.
			ReadDerivation(reader, result);
			// A self-closing MontageLine keeps only its ID and derivation; every other property
			// stays at its default.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return result;
			}
			while (!reader.EOF)
			{
				reader.Read();
				if (!reader.IsStartElement())
				{
					reader.Read();
					break;
				}
				if (reader.IsEmptyElement && !reader.HasAttributes)
					continue;
				// Each case reads one child and leaves the reader past it; a child not listed here
				// is skipped, so the property keeps its default.
				switch (reader.Name)
				{
					case "DerivationComment":
						result.DerivationComment = reader.ReadElementContentAsString();
						break;
					case "Filters":
						// Nested element: ReadFiltersSettings consumes the whole Filters subtree,
						// including its end tag.
						ReadFiltersSettings(reader, result);
						break;
					case "Gain":
						result.Gain = reader.ReadElementContentAsDecimal();
						break;
					case "Visible":
						result.Visible = reader.ReadElementContentAsBoolean();
						break;
					case "ArgbColor":
						// ArgbColor is stored as the decimal text of an unsigned 32-bit value,
						// matching the ToString written by WriteMontageLine.
						result.ArgbColor = (UInt32)reader.ReadElementContentAs(typeof(UInt32), null);
						break;
					case "SoundType":
						result.SoundType = (Domain.Types.SoundType)Enum.Parse(typeof(Domain.Types.SoundType), reader.ReadElementContentAsString());
						break;
					case "GraphicLineType":
						result.GraphicLineType = (Domain.Types.GraphicLineType)Enum.Parse(typeof(Domain.Types.GraphicLineType), reader.ReadElementContentAsString());
						break;
					case "ClippingType":
						result.ClippingType = (Domain.Types.ClippingType)Enum.Parse(typeof(Domain.Types.ClippingType), reader.ReadElementContentAsString());
						break;
					case "IsLinkedToMasterGain":
						result.IsLinkedToMasterGain = reader.ReadElementContentAsBoolean();
						break;
					case "IsLinkedToMasterHighPass":
						result.IsLinkedToMasterHighPass = reader.ReadElementContentAsBoolean();
						break;
					case "IsLinkedToMasterLowPass":
						result.IsLinkedToMasterLowPass = reader.ReadElementContentAsBoolean();
						break;
					case "IsLinkedToMasterNotch":
						result.IsLinkedToMasterNotch = reader.ReadElementContentAsBoolean();
						break;
					case "GroupIndex":
						result.GroupIndex = reader.ReadElementContentAsInt();
						break;
					case "ReferenceType":
						result.ReferenceType =
						(Domain.Types.ReferenceType)
						Enum.Parse(typeof(Domain.Types.ReferenceType), reader.ReadElementContentAsString());
						break;
					case "MontagePart":
						result.MontagePart = reader.ReadElementContentAsInt();
						break;
					case "LinkedEvent":
						// Guid.Parse throws if the text is not a valid Guid, which aborts the
						// whole deserialization.
						result.LinkedEventGuid = Guid.Parse(reader.ReadElementContentAsString());
						break;
					default:
						reader.Skip();
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the List&lt;<see cref="MontageLine"/>&gt;
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>returns montage lines.</returns>
		private static List<MontageLine> ReadMontageLines(XmlReader reader)
		{
			var result = new List<MontageLine>();
			reader.MoveToContent();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return result;
			}
			while (!reader.EOF)
			{
				reader.Read();
				if (!reader.IsStartElement())
				{
					reader.Read();
					break;
				}
				if (reader.IsEmptyElement && !reader.HasAttributes)
				{
					continue;
				}
				reader.MoveToContent();
				if (reader.Name == "MontageLine")
				{
					// ReadMontageLine consumes this element through its end tag before the loop
					// continues.
					var montageLine = ReadMontageLine(reader);
					result.Add(montageLine);
				}
				else
				{
					reader.Skip();
				}
			}
			// OrderBy is stable, so lines that share a GroupIndex keep their file order.
			result = result.OrderBy(l => l.GroupIndex).ToList();
			for (int i = 0; i < result.Count; ++i)
			{
				// IDs are renumbered from the sorted position, replacing whatever IDs the file
				// held: lines with GroupIndex 2, 0, 1 come out ordered 0, 1, 2 with IDs 0, 1, 2.
				result[i].ID = i;
			}
			return result;
		}

		/// <summary>
		/// Reads the <see cref="Montage"/>
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>returns montage.</returns>
		private static Montage ReadMontage(XmlReader reader)
		{
			var result = new Montage();
			reader.MoveToContent();
			// The montage ID attribute is required: Guid.Parse throws if it is missing or
			// malformed.
			result.ID = Guid.Parse(reader.GetAttribute("ID"));
			result.Name = reader.GetAttribute("Name");
			// A self-closing Montage yields only its ID and Name.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return result;
			}
			while (!reader.EOF)
			{
				reader.Read();
				if (!reader.IsStartElement())
				{
					reader.Read();
					break;
				}
				if (reader.IsEmptyElement && !reader.HasAttributes)
				{
					continue;
				}
				reader.MoveToContent();
				switch (reader.Name)
				{
					case "BaseTime":
						// BaseTime is normally self-closing but has attributes, so it passes the
						// empty-element check above and reaches this case.
						result.BaseTime = ReadBaseTime(reader);
						break;
					case "ReferenceType":
						result.ReferenceType
							= (Domain.Types.ReferenceType)
							Enum.Parse(typeof(Domain.Types.ReferenceType), reader.ReadElementContentAsString());
						break;
					case "MasterGain":
						result.MasterGain = reader.ReadElementContentAsDecimal();
						break;
					case "MasterHighPass":
						//WCFBN-895 if a rounded value is inserted when importing, find the nearest available High Pass filter
						result.MasterHighPass = Globals.FindNearestHighPassFilter(reader.ReadElementContentAsDecimal());
						break;
					case "MasterLowPass":
						//WCFBN-895 if a rounded value is inserted when importing, find the nearest available Low Pass filter
						result.MasterLowPass = Globals.FindNearestLowPassFilter(reader.ReadElementContentAsDecimal());
						break;
					case "IsNotchEnabled":
						result.IsNotchEnabled = reader.ReadElementContentAsBoolean();
						break;
					case "IsLocked":
						result.IsLocked = reader.ReadElementContentAsBoolean();
						break;
					case "GroupNames":
						// Only assigned when a GroupNames element is present; otherwise GroupNames
						// keeps whatever the Montage constructor gives it.
						result.GroupNames = ReadGroupNames(reader);
						break;
					case "MontageLines":
						result.MontageLines = ReadMontageLines(reader);
						break;
					case "CreatedBy":
						result.CreatedBy = reader.ReadElementContentAsString();
						break;
					case "CreatedDate":
						// Parses the round-trip date format written by WriteMontage, so the
						// DateTimeKind is kept.
						result.CreatedDate = reader.ReadElementContentAsDateTime();
						break;
					case "UpdatedBy":
						result.UpdatedBy = reader.ReadElementContentAsString();
						break;
					case "UpdatedDate":
						result.UpdatedDate = reader.ReadElementContentAsDateTime();
						break;
					default:
						reader.Skip();
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the List&lt;<see cref="Montage"/>&gt;
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <param name="externalMontageHeader"></param>
		/// <returns>returns montages.</returns>
		private static List<Montage> ReadMontages(XmlReader reader, out ExternalMontageHeader externalMontageHeader)
		{
			var result = new List<Montage>();
			ExternalMontageHeader newExternalMontageHeader = null;

			reader.MoveToContent();

			// An empty root gives an empty list and a null header; Serialize later creates a new
			// header in that case.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				externalMontageHeader = newExternalMontageHeader;
				return result;
			}

			Guid guidFile;
			// A file without a Guid attribute gets a fresh random one, which is written back on
			// the next save.
			if (reader.MoveToAttribute("Guid"))
			{
				guidFile = Guid.Parse(reader.GetAttribute("Guid"));
			}
			else
			{
				guidFile = Guid.NewGuid();
			}

			string version;
			if (reader.MoveToAttribute("Version"))
			{
				version = reader.GetAttribute("Version");
			}
			else
			{
				version = currentVersion;
			}
			// The header is built before the children are read because the root attributes are
			// only available while the reader is on the root element.
			newExternalMontageHeader = ExternalMontageHeader.Create(guidFile, version);

			int montageIndex = 0;
			while (!reader.EOF)
			{
				reader.Read();
				if (!reader.IsStartElement())
				{
					reader.Read();
					break;
				}
				if (reader.IsEmptyElement && !reader.HasAttributes)
				{
					continue;
				}
				reader.MoveToContent();
				// Only Montage children are turned into montages; any other element is skipped.
				if (reader.Name == "Montage")
				{
					Montage montage = ReadMontage(reader);
					// Every montage read from this file is marked as a system montage.
					montage.MontageType = Domain.Types.MontageType.System;
					// OrderNumber counts only Montage elements in file order, so skipped siblings
					// do not leave gaps: three montages get 0, 1 and 2.
					montage.OrderNumber = montageIndex++;
					result.Add(montage);
				}
				else
				{
					reader.Skip();
				}
			}

			externalMontageHeader = newExternalMontageHeader;
			return result;
		}		
		#endregion Deserialization
		#region Serialization
		/// <summary>
		/// Writes the <see cref="Montage"/>
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="montage">montage.</param>
		private static void WriteMontage(XmlWriter writer, Montage montage)
		{
			try
			{
				writer.WriteStartElement("Montage");
				// Attributes must be written before any child element, so Name and ID come
				// straight after the start tag.
				writer.WriteAttributeString("Name", montage.Name);
				writer.WriteAttributeString("ID", montage.ID.ToString());

				// Element order here only affects file layout; the readers dispatch by name and
				// accept children in any order.
				WriteBaseTime(writer, montage.BaseTime);
				writer.WriteElementString("ReferenceType", montage.ReferenceType.ToString());
				writer.WriteElementString("MasterGain", XmlConvert.ToString(montage.MasterGain));
				writer.WriteElementString("MasterHighPass",
										  XmlConvert.ToString(montage.MasterHighPass));
				writer.WriteElementString("MasterLowPass",
										  XmlConvert.ToString(montage.MasterLowPass));
				writer.WriteElementString("IsNotchEnabled",
										  XmlConvert.ToString(montage.IsNotchEnabled));
				writer.WriteElementString("IsLocked",
										  XmlConvert.ToString(montage.IsLocked));
				WriteGroupNames(writer, montage.GroupNames);
				WriteMontageLines(writer, montage.MontageLines);

				writer.WriteElementString("CreatedBy", montage.CreatedBy);
				// RoundtripKind keeps the DateTimeKind in the text (UTC as a Z suffix, local with
				// an offset), so ReadElementContentAsDateTime restores the same kind.
				writer.WriteElementString("CreatedDate", XmlConvert.ToString(montage.CreatedDate, XmlDateTimeSerializationMode.RoundtripKind));
				writer.WriteElementString("UpdatedBy", montage.UpdatedBy);
				writer.WriteElementString("UpdatedDate", XmlConvert.ToString(montage.UpdatedDate, XmlDateTimeSerializationMode.RoundtripKind));

				writer.WriteEndElement();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the List&lt;<see cref="MontageLine"/>&gt;
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="montageLines">montage lines.</param>
		private static void WriteMontageLines(XmlWriter writer,
											  List<MontageLine> montageLines)
		{
			try
			{
				writer.WriteStartElement("MontageLines");
				foreach (MontageLine montageline in montageLines)
				{
					WriteMontageLine(writer, montageline);
				}
				writer.WriteEndElement();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the <see cref="MontageLine"/>
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="montageLine">montage line.</param>
		private static void WriteMontageLine(XmlWriter writer, MontageLine montageLine)
		{
			try
			{
				writer.WriteStartElement("MontageLine");
				writer.WriteAttributeString("ID", montageLine.ID.ToString());

				// Adds InvID and NotInvID attributes to the open MontageLine element, so it must
				// come before DerivationComment or any other child.
				WriteDerivation(writer, montageLine);
				// Null or whitespace-only comments are written as empty text.
				writer.WriteElementString("DerivationComment",
										  string.IsNullOrWhiteSpace(montageLine.DerivationComment)
											  ? string.Empty
											  : montageLine.DerivationComment);
				WriteFiltersSettings(writer, montageLine);

				writer.WriteElementString("Gain",
										  XmlConvert.ToString(montageLine.Gain));
				writer.WriteElementString("Visible",
										  XmlConvert.ToString(montageLine.Visible));
				writer.WriteElementString("ArgbColor",
										  montageLine.ArgbColor.ToString());
				writer.WriteElementString("SoundType",
										  montageLine.SoundType.ToString());
				writer.WriteElementString("GraphicLineType",
										  montageLine.GraphicLineType.ToString());
				writer.WriteElementString("ClippingType",
										  montageLine.ClippingType.ToString());
				writer.WriteElementString("IsLinkedToMasterGain",
										  XmlConvert.ToString(montageLine.IsLinkedToMasterGain));
				writer.WriteElementString("IsLinkedToMasterHighPass",
										  XmlConvert.ToString(montageLine.IsLinkedToMasterHighPass));
				writer.WriteElementString("IsLinkedToMasterLowPass",
										  XmlConvert.ToString(montageLine.IsLinkedToMasterLowPass));
				writer.WriteElementString("IsLinkedToMasterNotch",
										  XmlConvert.ToString(montageLine.IsLinkedToMasterNotch));
				// GroupIndex decides line order on the next read, since ReadMontageLines sorts by
				// it and renumbers the IDs.
				writer.WriteElementString("GroupIndex", montageLine.GroupIndex.ToString());
				writer.WriteElementString("ReferenceType",
										  montageLine.ReferenceType.ToString());
				writer.WriteElementString("MontagePart", montageLine.MontagePart.ToString());
				writer.WriteElementString("LinkedEvent", montageLine.LinkedEventGuid.ToString());
				writer.WriteEndElement();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the <see cref="MontageLine"/> derivation
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="line">montage line.</param>
		private static void WriteDerivation(XmlWriter writer, MontageLine line)
		{
			try
			{
				// Both parts of the electrode pair are written as decimal integers, read back with
				// Convert.ToInt64.
				writer.WriteAttributeString("InvID", line.InvNotInvElectrodeIDs.Item1.ToString());
				writer.WriteAttributeString("NotInvID", line.InvNotInvElectrodeIDs.Item2.ToString());
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the <see cref="MontageLine"/> filters settings
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="line">montage line.</param>
		private static void WriteFiltersSettings(XmlWriter writer, MontageLine line)
		{
			try
			{
				writer.WriteStartElement("Filters");
				writer.WriteElementString("FilterType", line.FilterType.ToString());
				writer.WriteElementString("HighPassCutoffFrequency", XmlConvert.ToString(line.HighPassCutoffFrequency));
				writer.WriteElementString("LowPassCutoffFrequency", XmlConvert.ToString(line.LowPassCutoffFrequency));
				writer.WriteElementString("NotchType", line.NotchType.ToString());
				writer.WriteEndElement();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the <see cref="BaseTime"/>
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="baseTime">base time.</param>
		private static void WriteBaseTime(XmlWriter writer, BaseTime baseTime)
		{
			try
			{
				writer.WriteStartElement("BaseTime");
				// All three attributes are always written; on read IsPageSpeed chooses whether
				// PageSpeedCmSec or TimeInterval is used, and the other is ignored.
				writer.WriteAttributeString("IsPageSpeed",
											XmlConvert.ToString(baseTime.IsPageSpeed));
				writer.WriteAttributeString("TimeInterval",
											XmlConvert.ToString(baseTime.TimeInterval));
				writer.WriteAttributeString("PageSpeedCmSec",
											XmlConvert.ToString(baseTime.PageSpeedCmSec));
				writer.WriteEndElement();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the List&lt;<see cref="string"/>&gt; that keeps <see cref="Montage"/> GroupNames
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="groupNames">group names.</param>
		private static void WriteGroupNames(XmlWriter writer, List<string> groupNames)
		{
			try
			{
				// A null list writes no GroupNames element at all, so reading the file back leaves
				// the montage's default group names.
				if (groupNames == null)
					return;
				writer.WriteStartElement("GroupNames");
				foreach (string groupName in groupNames)
				{
					writer.WriteElementString("GroupName", groupName);
				}
				writer.WriteEndElement();
			}
			catch (Exception) { }
		}
		#endregion Serialization

		#endregion Private Methods
		/// <summary>
		/// Called lazily by the context when montages are first needed, and again on every
		/// per-montage reload.
		/// </summary>
		internal static void Deserialize(string filePath, out ExternalMontageHeader externalMontageHeader, out List<Montage> montages)
		{
			ExternalMontageHeader newExternalMontageHeader = null;
			List<Montage> newMontages = new List<Montage>();
			// A missing file is not an error here: the result is an empty list and a null header.
			if (!File.Exists(filePath))
			{
				externalMontageHeader = newExternalMontageHeader;
				montages = newMontages;
				return;
			}

			var settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.ConformanceLevel = ConformanceLevel.Document;
			XmlReader reader = XmlReader.Create(filePath);
			try
			{
				// Guards against a reader already at end of input; otherwise the whole document is
				// read from the root element.
				if (!reader.EOF)
				{
					newMontages = ReadMontages(reader, out newExternalMontageHeader);
				}
				reader.Close();
			}
			catch (Exception)
			{
				// The reader is closed on failure too, and the exception is rethrown with its
				// stack trace unchanged so the caller sees the parse error.
				reader.Close();
				throw;
			}
			// The out values are assigned only after a successful read, so a failing read leaves
			// the caller's fields untouched.
			externalMontageHeader = newExternalMontageHeader;
			montages = newMontages;
		}

		internal static void Serialize(ExternalMontageHeader externalMontageHeader, List<Montage> montages, string filePath)
		{
			// With no header, such as a file that was empty or never loaded, the file gets a new
			// random Guid and the current version.
			if (externalMontageHeader == null)
			{
				externalMontageHeader = ExternalMontageHeader.Create(Guid.NewGuid(), currentVersion);
			}

			var settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t",
				ConformanceLevel = ConformanceLevel.Document
			};
			// Creating the writer truncates the existing file, so the previous contents are gone
			// once this line runs.
			XmlWriter writer = XmlWriter.Create(filePath, settings);
			writer.WriteStartDocument();
			writer.WriteStartElement("Montages");
			// Root attributes go out before any Montage child, matching where ReadMontages looks
			// for them.
			writer.WriteAttributeString("Version", externalMontageHeader.version);
			writer.WriteAttributeString("Guid", externalMontageHeader.fileGuid.ToString());
			foreach (Montage montage in montages)
			{
				WriteMontage(writer, montage);
				// Flushing after each montage pushes every completed montage to the file as soon
				// as it is written.
				writer.Flush();
			}
			writer.WriteEndElement();
			// Closing the writer closes the root element's document and releases the file handle.
			writer.Close();
		}

	}
}
