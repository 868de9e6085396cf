/*
 * Keeps named electrode lists in memory, keyed by configuration name, and moves them to and from
 * an XML file. LoadAllConfigurations replaces the whole in-memory set from the file.
 * AddConfiguration and DeleteConfiguration change the set and raise NeedSave, and
 * SaveConfigurations writes the whole set back and clears it. Lists are stored and handed out by
 * reference, so editing a returned list edits the stored configuration without setting NeedSave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.EegReviewX.Services
{
    /// <summary>
    /// Named electrode position configurations (map latitude, longitude and presence of each electrode label),
    /// kept in electrodePositionConfigurations.xml:
    /// &lt;ElectrodePositionConfigurations&gt;&lt;Configuration Name=".."&gt;&lt;Electrode Label=".." Latitude=".."
    /// Longitude=".." IsInMap=".."/&gt;&lt;/Configuration&gt;&lt;/ElectrodePositionConfigurations&gt;.
    /// </summary>
    public class ElectrodePositionConfigurationService
    {
        public const string RootElementName = "ElectrodePositionConfigurations";

        private readonly Dictionary<string, List<Electrode>> configurations = new Dictionary<string, List<Electrode>>();

        /// <summary>
        /// True when a configuration was added or deleted since the file was read.
        /// </summary>
        public bool NeedSave { get; private set; }

        /// <summary>
        /// True when the file exists and holds a configuration list.
        /// </summary>
        public static bool IsConfigurationFileValid(string path)
        {
            try
            {
                // The document is loaded only to check the root name. A missing file fails
                // File.Exists, and a malformed file throws inside Load; the catch turns that into
                // false.
                return File.Exists(path) && XDocument.Load(path).Root.Name.LocalName == RootElementName;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void LoadAllConfigurations(string path)
        {
            // Clearing first means a missing or invalid file leaves an empty set with NeedSave
            // false, not the previous configurations.
            configurations.Clear();
            NeedSave = false;
            if (!IsConfigurationFileValid(path))
            {
                return;
            }
            foreach (var configuration in XDocument.Load(path).Root.Elements("Configuration"))
            {
                // A repeated Name overwrites the earlier entry, so the last one in the file wins.
                // The explicit casts throw if Latitude, Longitude or IsInMap is missing or
                // unparsable, and the load then stops with the configurations read so far kept. A
                // missing Label gives null.
                configurations[(string)configuration.Attribute("Name")] = configuration.Elements("Electrode").Select(e => new Electrode
                {
                    NotInvertingInputLabel = (string)e.Attribute("Label"),
                    MapLatitude = (double)e.Attribute("Latitude"),
                    MapLongitude = (double)e.Attribute("Longitude"),
                    IsInMap = (bool)e.Attribute("IsInMap")
                }).ToList();
            }
        }

        public List<string> GetConfigurationNames()
        {
            // Sorted with the default string comparer, so the order follows neither insertion nor
            // file order.
            return configurations.Keys.OrderBy(k => k).ToList();
        }

        public void AddConfiguration(string name, List<Electrode> electrodes)
        {
            // Replaces any configuration of the same name, and stores the given list as it is,
            // without copying it.
            configurations[name] = electrodes;
            NeedSave = true;
        }

        public void DeleteConfiguration(string name)
        {
            // NeedSave is set only when something was actually removed, and |= never clears a flag
            // raised by earlier changes.
            NeedSave |= configurations.Remove(name);
        }

        public List<Electrode> GetElectrodeList(string name)
        {
            // An unknown name gives a fresh empty list rather than null; adding to that list does
            // not create a configuration.
            return configurations.TryGetValue(name, out List<Electrode> electrodes) ? electrodes : new List<Electrode>();
        }

        public void SaveConfigurations(string path)
        {
            // Writes every configuration in dictionary order and replaces the file. A null label
            // becomes an empty attribute. XAttribute formats the numbers and booleans invariantly,
            // in the form the casts in LoadAllConfigurations read back.
            new XDocument(new XElement(RootElementName,
                configurations.Select(c => new XElement("Configuration", new XAttribute("Name", c.Key),
                    c.Value.Select(e => new XElement("Electrode",
                        new XAttribute("Label", e.NotInvertingInputLabel ?? string.Empty),
                        new XAttribute("Latitude", e.MapLatitude),
                        new XAttribute("Longitude", e.MapLongitude),
                        new XAttribute("IsInMap", e.IsInMap))))))).Save(path);
            // Cleared only after Save returns, so a failed write leaves NeedSave set.
            NeedSave = false;
        }
    }
}
