/*
 * Keeps the list of storage resources in an XML file, creating an empty ResourcesFile document
 * when none exists at the path. Resources and ConnectionStringList load lazily and stay cached
 * until RefreshResources rebuilds them. SaveChanges writes changes back by deleting, adding or
 * replacing single Resource elements, and each of those steps loads and saves the whole file
 * again. Passwords are stored encrypted through Encrypting and decrypted on read, and unreadable
 * entries are logged and skipped rather than failing the whole load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Framework.Utility;
using Common.Logging;
using System.Xml.Serialization;

namespace Zendeza.Data.Archive
{
    public sealed class ResourceContext : IResourceContext
    {
        private readonly string _xmlPath;
        public ResourceContext(string fullPath)
        {
            _xmlPath = fullPath;
            // A file is created only when nothing exists at the path; an existing file is used as
            // found, whatever it contains.
            if (!File.Exists(fullPath)) CreateNew(fullPath);
        }

        private void CreateNew(string fullPath)
        {
            log.InfoFormat("Create new Resource file: {0}", fullPath);
            // The resulting document is tab-indented. Its root carries the format version and a
            // fresh Guid, and holds an empty Resources element that later writes append to.
            var xmlReaderSettings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "\t",
                ConformanceLevel = ConformanceLevel.Document
            };

            //New File
            XmlWriter xthis = XmlWriter.Create(fullPath, xmlReaderSettings);
            xthis.WriteStartDocument();
            xthis.WriteStartElement("ResourcesFile");
            xthis.WriteAttributeString("Version", fileVersion);
            xthis.WriteAttributeString("Guid", Guid.NewGuid().ToString());
            // Resources must stay the first child of the root, because the add, replace and delete
            // methods all act on DocumentElement.FirstChild.
            xthis.WriteStartElement("Resources");
            xthis.WriteEndElement();
            // Close flushes and releases the file, so the loads that follow in this instance can
            // open it.
            xthis.Close();
        }

       

        private static readonly ILog log = LogManager.GetCurrentClassLogger();
        private bool IsResourceIdUnique(Resource r) => resources.All(r2 => r2.ID != r.ID);
        private const string fileVersion = "1.00";

        private List<Resource> resources;
        /// <summary>
        /// The getter reads the file on first access only. The setter replaces the cached list
        /// without writing anything; changes reach the file only through SaveChanges.
        /// </summary>
        public List<Resource> Resources
        {
            get
            {
                if (resources == null) resources = GetAllResources();
                return resources;
            }
            set => resources = value; 
        }

        private string connectionString;

        private List<string> connectionStringList;

        public List<string> ConnectionStringList
        {
            get
            {
                // The list is built once from Resources and cached. Resources that yield identical
                // strings appear once. RefreshResources clears this cache, but assigning Resources
                // does not.
                if (connectionStringList == null) connectionStringList = GetAllConnectionStringList();
                return connectionStringList;
            }
        }

        private List<string> GetAllConnectionStringList() => Resources.Select(r => r.ConnectionString).Distinct().ToList();
        /// <summary>
        /// A missing or unreadable file gives an empty list rather than null.
        /// </summary>
        private List<Resource> GetAllResources() => !TryGetResources(out var resources) ? new List<Resource>() : resources;
        private bool TryGetResources(out List<Resource> output)
        {
            output = new List<Resource>();
            if (!File.Exists(_xmlPath)) return false;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(_xmlPath);
                // The absolute XPath selects every child of Resources whatever its name.
                // ResourceTryParse rejects any element not named Resource, and this loop logs and
                // skips it.
                var nNodelist = xmlDocument.DocumentElement.SelectNodes("/ResourcesFile/Resources/*");
                foreach (XmlNode node in nNodelist)
                {
                    //Skip if cannot get
                    if (!ResourceTryParse(node, out var acq))
                    {
                        log.WarnFormat("TryGetResources skipped unreadable resource: {0}", node.OuterXml);
                        continue;
                    }
                    output.Add(acq);
                }

                // Returns true even when some entries were skipped. It returns false only for a
                // missing file or a failure while loading or querying.
                return true;
            }
            catch (Exception e)
            {
                log.ErrorFormat("TryGetResources failed: {0}", e.ToString());
                return false;
            }
        }

        private bool TryGetResource(Guid id, out Resource output)
        {
            output = new Resource();
            if (!File.Exists(_xmlPath)) return false;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(_xmlPath);
                // ToXmlNode stores IDs uppercase and the XPath comparison is case-sensitive, so
                // the Guid text is uppercased here too.
                var node = xmlDocument.DocumentElement.SelectSingleNode("Resources/Resource[ID='" + id.ToString().ToUpper() + "']");
                if (node == null) return false;
                return ResourceTryParse(node, out output);
            }
            catch { return false; }
        }

        /// <summary>
        /// A missing child element makes SelectSingleNode return null and InnerText throw, which
        /// rejects the whole entry with a null output. Bad Guid, enum or boolean text is rejected
        /// the same way.
        /// </summary>
        private bool ResourceTryParse(XmlNode node, out Resource output)
        {
            output = new Resource();
            //Check Root
            if (node == null || node.Name != "Resource") return false;
            try
            {
                output.ID = Guid.Parse(node.SelectSingleNode("ID").InnerText);
                //LegacyID as Integer
                output.LegacyID = BitConverter.ToInt32(output.ID.ToByteArray(), 0);

                output.ResourceType = (ResourceDescriptionType)Enum.Parse(typeof(ResourceDescriptionType), node.SelectSingleNode("Type").InnerText);
                output.ServerName = node.SelectSingleNode("Server").InnerText;
                output.DatabaseName = node.SelectSingleNode("Database").InnerText;
                output.User = node.SelectSingleNode("Username").InnerText;
                //Password decryption
                if (node.SelectSingleNode("Password").InnerText != string.Empty)
                    output.Password = Encrypting.ToInsecureString(Encrypting.DecryptString(node.SelectSingleNode("Password").InnerText));
                else output.Password = string.Empty;

                output.Description = node.SelectSingleNode("Description").InnerText;
                output.PathResource = node.SelectSingleNode("Path").InnerText;
                output.Visible = bool.Parse(node.SelectSingleNode("Visible").InnerText);
                output.ModeRW = bool.Parse(node.SelectSingleNode("ModeRW").InnerText);
                output.Removable = bool.Parse(node.SelectSingleNode("IsRemovable").InnerText);
                output.DoubleSide = bool.Parse(node.SelectSingleNode("IsDoubleSided").InnerText);
                output.Provider = node.SelectSingleNode("Provider").InnerText;
                // SQL authentication is not stored in the file. It is inferred here and set only
                // when both the user name and the password are non-empty.
                if (!string.IsNullOrEmpty(output.User) && !string.IsNullOrEmpty(output.Password))
                    output.UseSqlAuthentication = true;
               
            }
            catch
            {
                output = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// When no Resource element has this ID, the work passes to TryAddResource, which loads the
        /// file again itself. Otherwise the element is replaced by a freshly built one and the file
        /// is saved. Null input, a missing file or any exception gives false, and exceptions are
        /// logged.
        /// </summary>
        private bool TryAddUpdateResource(Resource input)
        {
            //Input Error
            if (input == null) return false;
            if (!File.Exists(_xmlPath)) return false;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(_xmlPath);
                var node = xmlDocument.DocumentElement.SelectSingleNode("Resources/Resource[ID='" + input.ID.ToString().ToUpper() + "']");
                //If node not exist add it
                if (node == null)
                {
                    return TryAddResource(input);
                }

                //Change the node
                xmlDocument.DocumentElement.FirstChild.ReplaceChild(ToXmlNode(input, xmlDocument), node);
                xmlDocument.Save(_xmlPath);
                return true;
            }
            catch (Exception e)
            {
                log.ErrorFormat("TryAddUpdateResource exeception: {0}", e.ToString());
                return false;
            }
        }

        private bool TryAddResource(Resource input)
        {
            if (input == null) return false;
            if (!File.Exists(_xmlPath)) return false;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(_xmlPath);

                //If node exist return false
                if (TryGetResource(input.ID, out var resource)) return false;

                //Add resource
                if (xmlDocument.DocumentElement == null) return false;
                var node = ToXmlNode(input, xmlDocument);
                xmlDocument.DocumentElement.FirstChild.AppendChild(node);
                xmlDocument.Save(_xmlPath);
                return true;
            }
            catch (Exception e)
            {
                log.ErrorFormat("TryAddResource failed: {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns false when the ID is not in the file, so deleting a resource that was never
        /// saved reports failure. If the document has no root element, the file is saved unchanged
        /// and the result is true.
        /// </summary>
        public bool TryDeleteResource(Resource input)
        {
            if (input == null) return false;
            if (!File.Exists(_xmlPath)) return false;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(_xmlPath);

                //Remove resource
                if (xmlDocument.DocumentElement != null)
                {
                    var node = xmlDocument.DocumentElement.SelectSingleNode("Resources/Resource[ID='" + input.ID.ToString().ToUpper() + "']");
                    if (node == null) return false;
                    xmlDocument.DocumentElement.FirstChild.RemoveChild(node);
                }
                xmlDocument.Save(_xmlPath);
                return true;
            }
            catch (Exception e)
            {
                log.ErrorFormat("TryDeleteResource failed: {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds an unattached Resource element in the given document, with children named as
        /// ResourceTryParse reads them. LegacyID and UseSqlAuthentication are not written, since
        /// both are derived on read. Booleans are written as "True" or "False", which bool.Parse
        /// reads back.
        /// </summary>
        private XmlNode ToXmlNode(Resource resource, XmlDocument xml)
        {
            var root = xml.CreateElement("Resource");
            var child = xml.CreateElement("ID");
            child.InnerText = resource.ID.ToString().ToUpper();
            root.AppendChild(child);
            child = xml.CreateElement("Type");
            child.InnerText = resource.ResourceType.ToString();
            root.AppendChild(child);
            child = xml.CreateElement("Server");
            child.InnerText = resource.ServerName;
            root.AppendChild(child);
            child = xml.CreateElement("Database");
            child.InnerText = resource.DatabaseName;
            root.AppendChild(child);
            child = xml.CreateElement("Username");
            child.InnerText = resource.User != null ? resource.User : string.Empty;
            root.AppendChild(child);
            child = xml.CreateElement("Password");
            //Password Encryption
            if (!string.IsNullOrWhiteSpace(resource.Password))
                child.InnerText = Encrypting.EncryptString(Encrypting.ToSecureString(resource.Password));
            else
                child.InnerText = string.Empty;
            root.AppendChild(child);
            child = xml.CreateElement("Description");
            child.InnerText = resource.Description;
            root.AppendChild(child);
            child = xml.CreateElement("Path");
            child.InnerText = resource.PathResource;
            root.AppendChild(child);
            child = xml.CreateElement("Visible");
            child.InnerText = resource.Visible.ToString();
            root.AppendChild(child);
            child = xml.CreateElement("ModeRW");
            child.InnerText = resource.ModeRW.ToString();
            root.AppendChild(child);
            child = xml.CreateElement("IsRemovable");
            child.InnerText = resource.Removable.ToString();
            root.AppendChild(child);
            child = xml.CreateElement("IsDoubleSided");
            child.InnerText = resource.DoubleSide.ToString();
            root.AppendChild(child);
            child = xml.CreateElement("Provider");
            child.InnerText = resource.Provider;
            root.AppendChild(child);
            return root;
        }

        /// <summary>
        /// Rereads the file and drops the cached connection strings, so the next access rebuilds
        /// them from the new list.
        /// </summary>
        public void RefreshResources()
        {
            log.Debug("RefreshResources");
            resources = GetAllResources();
            connectionStringList = null;
        }

        /// <summary>
        /// Writes the changed resources to the XML file: deleted ones are removed, new and modified ones added or replaced.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false)
        {
            // Deleted entries are removed from the file first, with one file load and save each.
            // TryDeleteResource's result is not checked here.
            foreach (var resource in Resources.Where(r => r.EntityStatus == EntityStatus.Deleted))
            {
                TryDeleteResource(resource);
            }

            // Returns true without writing anything more when the list holds no entry whose status
            // differs from Unchanged.
            if (!PrepareEntitiesToSerialize(resources)) return true;

            // Only entries whose status is not Unchanged are written, after deleted ones were
            // removed and new IDs assigned. ToList runs every write before All checks the results,
            // so one failure does not stop the rest. For example, with three changed entries where
            // the second write fails, the first and third are still written and the result is
            // false.
            var saved = resources.Where(r => r.EntityStatus != EntityStatus.Unchanged).Select(TryAddUpdateResource).ToList().All(r => r);

            // Statuses are reset to Unchanged unless the caller asks to keep them, and this
            // happens even when some writes failed.
            if (!keepEntityStatus) PrepareEntitiesAfterSerialization(resources);
            return saved;
        }

        /// <summary>
        /// Remove deleted row from resources and generate Guid
        /// </summary>
        /// <param name="resourceList"></param>
        /// <returns></returns>
        private bool PrepareEntitiesToSerialize(List<Resource> resourceList)
        {
            if (resourceList == null) return false;
            if (!resourceList.Exists(n => n.EntityStatus != EntityStatus.Unchanged)) return false;
            resourceList.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            foreach (var resource in resourceList)
            {
                if (resource.IsTransient()) resource.ID = Guid.NewGuid();
            }
            return true;
        }

        /// <summary>
        /// Marks every entry Unchanged, so a later SaveChanges skips them until their status
        /// changes again.
        /// </summary>
        public void PrepareEntitiesAfterSerialization(List<Resource> resourceList)
        {
            foreach (var resource in resourceList)
            {
                resource.EntityStatus = EntityStatus.Unchanged;
            }
        }

        public void Dispose()
        {
        }
    }
}
