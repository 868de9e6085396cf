/*
 * Keeps one user's settings as one XML document in memory and writes it to settings.xml after each
 * change. Init builds the user and computer folder, copies in missing default files, then loads or
 * creates the document; later reads and writes work on that document under the sync lock. Whole
 * objects are stored as Setting elements keyed by their type's full name and written with
 * DataContractSerializer. Single values are Value elements keyed by a string, and small helpers
 * parse Guids, bools and Base64 layouts back with fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Services.Settings
{
    /// <summary>
    /// Keeps the settings of one user on one computer in the folder
    /// &lt;local area&gt;\&lt;company&gt;\&lt;application&gt;\&lt;user&gt;\&lt;computer&gt;. Init fills that folder from the program's
    /// "Default Settings" folder (files already there are kept) and the setting objects and values are kept in
    /// the plain XML file settings.xml inside it.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        public const string SettingsFileName = "settings.xml";

        /// <summary>
        /// Guards document and the path fields, so that a write and its Save are not interleaved
        /// with another thread's read.
        /// </summary>
        private readonly object sync = new object();
        private readonly BrainQuickType brainQuickType;
        /// <summary>
        /// The in-memory copy of settings.xml; null until Init runs. Lookups then return null, but
        /// the setters dereference it directly, so they need Init to have run first.
        /// </summary>
        private XDocument document;
        private string settingsFilePath;
        private string applicationName;

        public SettingsService(BrainQuickType brainQuickType)
        {
            this.brainQuickType = brainQuickType;
        }

        public string CurrentUserPathUnitsComputerNameSettings { get; private set; }

        public void Init(string centralPath, string defaultSettingsPath, string localAreaSettingsPath, string companyName,
            string applicationName, string computerName, string userName, string settingsVersion)
        {
            this.applicationName = applicationName;
            // A null or empty local area path falls back to the user's local application data
            // folder.
            string root = string.IsNullOrEmpty(localAreaSettingsPath)
                ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                : localAreaSettingsPath;
            // Null names become empty strings, which Path.Combine ignores; a null user name
            // therefore puts the computer folder directly under the application folder.
            string folder = Path.Combine(root, companyName ?? string.Empty, applicationName ?? string.Empty,
                userName ?? string.Empty, computerName ?? string.Empty);
            // CreateDirectory creates every missing level and does nothing when the folder already
            // exists.
            Directory.CreateDirectory(folder);

            if (!string.IsNullOrEmpty(defaultSettingsPath) && Directory.Exists(defaultSettingsPath))
            {
                foreach (string source in Directory.GetFiles(defaultSettingsPath))
                {
                    string target = Path.Combine(folder, Path.GetFileName(source));
                    // Existing files win, so a user's saved settings.xml is not replaced by the
                    // default copy on each start.
                    if (!File.Exists(target))
                    {
                        File.Copy(source, target);
                    }
                }
            }

            lock (sync)
            {
                CurrentUserPathUnitsComputerNameSettings = folder;
                settingsFilePath = Path.Combine(folder, SettingsFileName);
                // A missing file starts an empty Settings root; a malformed file makes
                // XDocument.Load throw out of Init.
                document = File.Exists(settingsFilePath)
                    ? XDocument.Load(settingsFilePath)
                    : new XDocument(new XElement("Settings"));
                // The version is stamped only in memory; it reaches disk with the next Save made
                // by a setter.
                document.Root.SetAttributeValue("Version", settingsVersion);
            }
        }

        public T GetSetting<T>() where T : class, new()
        {
            lock (sync)
            {
                // Only the first Setting element whose Type matches typeof(T).FullName is used,
                // and only its first child element is deserialized.
                XElement element = FindSetting(typeof(T));
                if (element != null && element.HasElements)
                {
                    try
                    {
                        using (var reader = element.Elements().First().CreateReader())
                        {
                            // A null result or an object of another type falls through to the
                            // default, as a missing entry does.
                            if (new DataContractSerializer(typeof(T)).ReadObject(reader) is T value)
                            {
                                return value;
                            }
                        }
                    }
                    catch (SerializationException)
                    {
                        // A stored value that no longer reads gives the default.
                    }
                }
            }
            // Reached for a missing entry, an empty one, a SerializationException or a non-T
            // result; the lock is released before the default is built.
            return GetDefaultSetting<T>();
        }

        public T GetDefaultSetting<T>() where T : class, new()
        {
            // The default is just the parameterless constructor, so each setting class's property
            // initializers define its defaults.
            return new T();
        }

        public void SetSetting<T>(T setting) where T : class, new()
        {
            // Serializing into a separate document happens before the lock is taken, so this work
            // does not block readers.
            var content = new XDocument();
            using (var writer = content.CreateWriter())
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, setting);
            }
            lock (sync)
            {
                // Removing the old entry first keeps one Setting per type; the new one is appended
                // at the end of the root, and the whole file is rewritten.
                FindSetting(typeof(T))?.Remove();
                document.Root.Add(new XElement("Setting", new XAttribute("Type", typeof(T).FullName), content.Root));
                Save();
            }
        }

        public string GetApplicationName()
        {
            return applicationName;
        }

        public Guid GetCurrentMontageId() => GetGuid("CurrentMontageId");
        /// <summary>
        /// Guids are stored as their default text form and read back by GetGuid; a missing or
        /// unreadable value gives Guid.Empty.
        /// </summary>
        public void SetCurrentMontageId(Guid id) => SetValue("CurrentMontageId", id.ToString());
        public Guid GetCurrentSrcMatrixId() => GetGuid("CurrentSrcMatrixId");
        public void SetCurrentSrcMatrixId(Guid id) => SetValue("CurrentSrcMatrixId", id.ToString());
        public Guid GetCurrentAnalyserProtocolId() => GetGuid("CurrentAnalyserProtocolId");
        public void SetCurrentAnalyserProtocolId(Guid id) => SetValue("CurrentAnalyserProtocolId", id.ToString());

        public MemoryStream GetEegRibbonLayout() => GetStream("EegRibbonLayout");
        public void SetEegRibbonLayout(MemoryStream layout) => SetStream("EegRibbonLayout", layout);
        /// <summary>
        /// Each control gets its own key; for example, control name "Grid" is stored under
        /// "ControlLayout.Grid".
        /// </summary>
        public MemoryStream GetControlLayout(string controlName) => GetStream("ControlLayout." + controlName);
        public void SetControlLayout(MemoryStream layout, string controlName) => SetStream("ControlLayout." + controlName, layout);

        public bool GetMemoState() => GetBool("MemoState", false);
        public void SetMemoState(bool expanded) => SetValue("MemoState", expanded.ToString());

        public string GetFolderPathScreenshot()
            => GetValue("FolderPathScreenshot") ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        /// <summary>
        /// A null folder path removes the key, so the getter goes back to its default folder.
        /// </summary>
        public void SetFolderPathScreenshot(string folderPath) => SetValue("FolderPathScreenshot", folderPath);
        public string GetFolderPathScreenRecord()
            => GetValue("FolderPathScreenRecord") ?? Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
        public void SetFolderPathScreenRecord(string folderPath) => SetValue("FolderPathScreenRecord", folderPath);

        public string GetTheme() => GetValue("Theme") ?? string.Empty;
        public void SetTheme(string theme) => SetValue("Theme", theme);

        public List<Tuple<Guid, int>> GetQuickInsertionEventToButtonAssociation()
        {
            var result = new List<Tuple<Guid, int>>();
            // The format is id=button pairs joined by ';'; for example, "<guid>=3;<guid>=7" yields
            // two tuples with buttons 3 and 7.
            string text = GetValue("QuickInsertionEventToButtonAssociation");
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string pair in text.Split(';'))
                {
                    string[] parts = pair.Split('=');
                    // A pair with a wrong number of '=' parts, or one that fails to parse, is
                    // skipped rather than failing the whole list.
                    if (parts.Length == 2 && Guid.TryParse(parts[0], out Guid id) && int.TryParse(parts[1], out int button))
                    {
                        result.Add(new Tuple<Guid, int>(id, button));
                    }
                }
            }
            return result;
        }

        public void SetQuickInsertionEventToButtonAssociation(List<Tuple<Guid, int>> associations)
        {
            SetValue("QuickInsertionEventToButtonAssociation",
                string.Join(";", (associations ?? new List<Tuple<Guid, int>>()).Select(a => a.Item1 + "=" + a.Item2)));
        }

        public EegHfoStatisticsSetting GetEegHfoStatisticsSetting() => GetSetting<EegHfoStatisticsSetting>();
        public void SetEegHfoStatisticsSetting(EegHfoStatisticsSetting setting) => SetSetting(setting);

        /// <summary>
        /// Read through the stored OptionsSystemSettings object, so without one this returns that
        /// class's default of 50.
        /// </summary>
        public double GetNotchFilterFrequency() => GetSetting<OptionsSystemSettings>().NotchFilterFrequency;

        public bool GetEegAnalyserCaptionVisibility() => GetBool("EegAnalyserCaptionVisibility", true);
        public void SetEegAnalyserCaptionVisibility(bool visible) => SetValue("EegAnalyserCaptionVisibility", visible.ToString());
        public bool GetEegAnalyserEmptyCursor() => GetBool("EegAnalyserEmptyCursor", false);
        public void SetEegAnalyserEmptyCursor(bool empty) => SetValue("EegAnalyserEmptyCursor", empty.ToString());
        public bool GetEegAnalyserTimeEventControlVisibility() => GetBool("EegAnalyserTimeEventControlVisibility", true);
        public void SetEegAnalyserTimeEventControlVisibility(bool visible)
            => SetValue("EegAnalyserTimeEventControlVisibility", visible.ToString());

        public void SetExportAnalyserDataDefaultExtension(string extension) => SetValue("ExportAnalyserDataDefaultExtension", extension);

        private XElement FindSetting(Type type)
        {
            // The null-conditional makes lookups before Init return null, which GetSetting treats
            // as a missing entry.
            return document?.Root.Elements("Setting").FirstOrDefault(e => (string)e.Attribute("Type") == type.FullName);
        }

        private string GetValue(string key)
        {
            lock (sync)
            {
                return document?.Root.Elements("Value").FirstOrDefault(e => (string)e.Attribute("Key") == key)?.Value;
            }
        }

        private void SetValue(string key, string value)
        {
            lock (sync)
            {
                // Any entry for the key is removed first, so writes made through here keep one
                // Value element per key.
                document.Root.Elements("Value").FirstOrDefault(e => (string)e.Attribute("Key") == key)?.Remove();
                // A null value only deletes the key; this is how SetStream clears a layout.
                if (value != null)
                {
                    document.Root.Add(new XElement("Value", new XAttribute("Key", key), value));
                }
                Save();
            }
        }

        private Guid GetGuid(string key)
        {
            return Guid.TryParse(GetValue(key), out Guid id) ? id : Guid.Empty;
        }

        private bool GetBool(string key, bool defaultValue)
        {
            return bool.TryParse(GetValue(key), out bool value) ? value : defaultValue;
        }

        private MemoryStream GetStream(string key)
        {
            string text = GetValue(key);
            // Stored text that is not Base64 makes Convert.FromBase64String throw a
            // FormatException to the caller.
            return string.IsNullOrEmpty(text) ? null : new MemoryStream(Convert.FromBase64String(text));
        }

        private void SetStream(string key, MemoryStream stream)
        {
            // ToArray copies the stream's whole contents whatever its Position, so callers need
            // not rewind before saving.
            SetValue(key, stream == null ? null : Convert.ToBase64String(stream.ToArray()));
        }

        private void Save()
        {
            // Writes the whole document synchronously; an I/O failure propagates out of the
            // calling setter after the in-memory change has already been made.
            document.Save(settingsFilePath);
        }
    }
}
