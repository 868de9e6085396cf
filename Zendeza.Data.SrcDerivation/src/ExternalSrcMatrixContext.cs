/*
 * Loads a list of SRC matrixes from an XML file when constructed, keeps it in memory for callers
 * to edit, and writes the whole list back on SaveChanges. Deserialize and Serialize use the same
 * element and attribute names. The file Guid read by Deserialize is written again by Serialize, so
 * it survives a load and save. Loading errors of any kind surface as InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zendeza.Data.Common;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.SrcDerivation
{
    /// <summary>
    /// Context of the SRC matrix XML file (systemMatrixes.xml): a list of matrixes, each with one line per
    /// derived electrode and one weight per source electrode.
    /// </summary>
    public sealed class ExternalSrcMatrixContext : IMatrixContext
    {
        /// <summary>
        /// Written to the root on every save; Deserialize does not read it.
        /// </summary>
        private const string currentVersion = "1.00";

        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");

        private readonly string filePath;
        private List<SrcMatrix> srcMatrixes;
        /// <summary>
        /// The fresh Guid is kept only when the file has no Guid attribute, and it is then written
        /// on the next save.
        /// </summary>
        private Guid fileGuid = Guid.NewGuid();

        public ExternalSrcMatrixContext(string filePath)
        {
            this.filePath = filePath;
            // A missing file is logged and reported as InvalidDataException, the same type as a
            // bad format.
            if (!File.Exists(filePath))
            {
                log.ErrorFormat("ExternalSrcMatrixContext->SrcMatrix file '{0}' doesn't exist!", filePath);
                throw new InvalidDataException("SrcMatrix file doesn't exist");
            }

            try
            {
                // Any failure in loading or parsing, such as a missing ID attribute or a malformed
                // Guid, is wrapped with the original as inner exception.
                srcMatrixes = Deserialize(XDocument.Load(filePath));
            }
            catch (Exception exc)
            {
                log.ErrorFormat("ExternalSrcMatrixContext->SrcMatrix file '{0}' has invalid format!", filePath);
                throw new InvalidDataException("SrcMatrix file has invalid format", exc);
            }
        }

        public List<SrcMatrix> SrcMatrixes
        {
            get => srcMatrixes;
            set => srcMatrixes = value;
        }

        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            // When the helper returns false nothing is written, and the call still reports
            // success.
            if (!SerializerBase<SrcMatrix>.PrepareEntitiesToSerialize(srcMatrixes))
            {
                return true;
            }

            try
            {
                // The whole document is rebuilt from memory and overwrites the file.
                Serialize().Save(filePath);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("error while saving SrcMatrix file \"{0}\"", ex.ToString());
                // On a failed write the file of the same name with extension .bak, e.g.
                // systemMatrixes.bak beside systemMatrixes.xml, is copied over the target before
                // false is returned; File.Copy throws if that file does not exist.
                File.Copy(Path.ChangeExtension(filePath, "bak"), filePath, true);
                return false;
            }

            // Runs only after a successful write.
            SerializerBase<SrcMatrix>.PrepareEntitiesAfterSerialization(srcMatrixes);
            return true;
        }

        public void Dispose()
        {
        }

        private List<SrcMatrix> Deserialize(XDocument doc)
        {
            var root = doc.Root;
            // The Guid attribute is optional, but a present, malformed value makes Guid.Parse
            // throw.
            if (root.Attribute("Guid") != null)
            {
                fileGuid = Guid.Parse((string)root.Attribute("Guid"));
            }

            // Matrix ID, line ID, ElectrodeID and Value are required, since their explicit
            // conversions throw when missing; IsPredefined defaults to false and absent dates to
            // DateTime.MinValue. Numbers are parsed in invariant format, so Value="0.25" gives a
            // weight of 0.25 under any culture.
            return root.Elements("SrcMatrix").Select(m => new SrcMatrix
            {
                ID = Guid.Parse((string)m.Attribute("ID")),
                Name = (string)m.Attribute("Name"),
                IsPredefined = (bool?)m.Attribute("IsPredefined") ?? false,
                CreatedBy = (string)m.Element("CreatedBy"),
                CreatedDate = (DateTime?)m.Element("CreatedDate") ?? DateTime.MinValue,
                UpdatedBy = (string)m.Element("UpdatedBy"),
                UpdatedDate = (DateTime?)m.Element("UpdatedDate") ?? DateTime.MinValue,
                Lines = m.Elements("Line").Select(l => new SrcMatrixLine((int)l.Attribute("ID"))
                {
                    ElectrodeID = (long)l.Attribute("ElectrodeID"),
                    ElectrodeName = (string)l.Attribute("ElectrodeName"),
                    MatrixWeights = l.Elements("Weight")
                        .Select(w => new WeighedElectrode((long)w.Attribute("ElectrodeID"), (float)w.Attribute("Value")))
                        .ToList()
                }).ToList()
            }).ToList();
        }

        private XDocument Serialize()
        {
            // Null names and creators are written as empty strings and read back as empty rather
            // than null; dates use the round-trip format, keeping their DateTimeKind, so
            // Deserialize rebuilds the same values.
            return new XDocument(new XElement("SrcMatrixes",
                new XAttribute("Version", currentVersion),
                new XAttribute("Guid", fileGuid),
                srcMatrixes.Select(m => new XElement("SrcMatrix",
                    new XAttribute("ID", m.ID),
                    new XAttribute("Name", m.Name ?? string.Empty),
                    new XAttribute("IsPredefined", m.IsPredefined),
                    m.Lines.Select(l => new XElement("Line",
                        new XAttribute("ID", l.ID),
                        new XAttribute("ElectrodeID", l.ElectrodeID),
                        new XAttribute("ElectrodeName", l.ElectrodeName ?? string.Empty),
                        l.MatrixWeights.Select(w => new XElement("Weight",
                            new XAttribute("ElectrodeID", w.ElectrodeID),
                            new XAttribute("Value", w.Weight))))),
                    new XElement("CreatedBy", m.CreatedBy ?? string.Empty),
                    new XElement("CreatedDate", XmlConvert.ToString(m.CreatedDate, XmlDateTimeSerializationMode.RoundtripKind)),
                    new XElement("UpdatedBy", m.UpdatedBy ?? string.Empty),
                    new XElement("UpdatedDate", XmlConvert.ToString(m.UpdatedDate, XmlDateTimeSerializationMode.RoundtripKind))))));
        }
    }
}
