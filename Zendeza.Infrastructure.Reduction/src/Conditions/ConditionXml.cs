/*
 * Writes and reads the one-element XML form of a condition. The element is named after the
 * condition's runtime type, DataType is always an attribute, and the condition's own values become
 * further attributes built by Value. Read applies DataType itself and hands every other attribute
 * to the condition's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Zendeza.Framework.Reduction;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    /// <summary>
    /// The XML form shared by the conditions: one element named after the condition's type, with the data type
    /// and the condition's values as attributes.
    /// </summary>
    internal static class ConditionXml
    {
        public static string Write(ReductionCondition condition, XmlWriter xml, params KeyValuePair<string, string>[] values)
        {
            StringWriter strWriter = new StringWriter();
            // When the caller supplies a writer, the output goes there and the returned string
            // stays empty, because strWriter is only wired to a writer created here.
            if (xml == null)
            {
                xml = XmlWriter.Create(strWriter, new XmlWriterSettings() { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment, DoNotEscapeUriAttributes = true, Indent = true });
            }
            xml.WriteStartElement(condition.GetType().Name);
            xml.WriteAttributeString("DataType", condition.DataType.ToString());
            foreach (var value in values)
            {
                xml.WriteAttributeString(value.Key, value.Value);
            }
            xml.WriteEndElement();
            // Flushing is what moves the buffered element into strWriter before it is read back.
            xml.Flush();
            return strWriter.ToString();
        }

        public static bool Read(ReductionCondition condition, string input, Action<string, string> setValue)
        {
            try
            {
                XDocument xml = XDocument.Parse(input);
                // Names are compared with GetType().Name, so XML written by one condition type is
                // refused by another, and false is returned.
                if (xml.Root.Name != condition.GetType().Name)
                {
                    return false;
                }
                foreach (XAttribute attrib in xml.Root.Attributes())
                {
                    if (attrib.Name.LocalName == "DataType")
                    {
                        // Attributes are applied in document order. If a later attribute fails to
                        // parse, the earlier ones stay set even though false is returned.
                        condition.DataType = (IntervalDataTypes)Enum.Parse(typeof(IntervalDataTypes), attrib.Value);
                    }
                    else
                    {
                        setValue(attrib.Name.LocalName, attrib.Value);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Parse errors from the callback, such as a bad TimeSpan, also land here, are
                // logged and give false.
                ReductionCondition.log.Error(condition.GetType().Name + " Deserialize failed", ex);
                return false;
            }
        }

        public static KeyValuePair<string, string> Value(string name, object value)
        {
            // With ToString, a TimeSpan of one minute is written as "00:01:00", which
            // TimeSpan.Parse reads back.
            return new KeyValuePair<string, string>(name, value.ToString());
        }
    }
}
