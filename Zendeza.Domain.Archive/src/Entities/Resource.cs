namespace Zendeza.Domain.Archive.Entities
{
    using System;
    using System.IO;


    using Zendeza.Domain.Archive.Types;
    using ComUserType = Zendeza.Domain.Archive.Types;
    using Zendeza.Domain.Core.Entities;
    using SpecialCases;

    #region Resource

    /// <summary>
    /// defines a storage, where exams are kept
    /// In the ArchiveSystem a resource is specified e.g. through an XML definition file (called ioNomRes<N>.hrs (e.g. ioNomRes1.hrs)
    /// </summary>
    public class Resource : Entity<Guid>
    {
        /// <summary>
        /// LegacyID - the id used in the "old" archivesystem (currently only used for the conversion to the new database system - see Bug 2602 #13)
        /// </summary>
        public int LegacyID { get; set; }

        public string Description { set; get; }

        public string PathResource { set; get; }

        public string ServerName { set; get; }

        public string DatabaseName { set; get; }

        public string User { set; get; }

        public string Password { set; get; }

        /// <summary>
        /// Boolean to change the visibility of this resource = true
        /// </summary>
        public bool Visible { set; get; }

        // Accesso in lettura e scrittura (se false sola lettura)
        // Alla singola risorsa
        public bool ModeRW { set; get; }

        public bool Removable { set; get; }

        public bool DoubleSide { set; get; }

        public ResourceDescriptionType ResourceType { set; get; }

        public string Icon { set; get; }

        /// <summary>
        /// SQL, MySql (MariaDB) or JET (file-db)
        /// </summary>
        public string Provider { get; set; }

        public bool UseSqlAuthentication { get; set; }


        public Resource()
            : base()
        {
            this.Description = "";
            this.PathResource = "";
            this.Visible = false;
            this.ModeRW = false;
            this.Removable = false;
            this.DoubleSide = false;
            this.ResourceType = ResourceDescriptionType.Unknown;
            this.Icon = "";
            this.Provider = "";
            this.ServerName = "";
            this.DatabaseName = "";
            this.User = "";
            this.Password = "";
            this.UseSqlAuthentication = false;
        }

        /// <summary>
        /// default string for this type (differs from ID! don't confuse them!)
        /// </summary>
        public override string ToString()
        {
            return this.Description + " (" + this.PathResource + ")";
        }

        public string ConnectionString
        {
            get
            {
                string strConn;
                if (this.Provider == "SQL")
                {
                    if (UseSqlAuthentication)
                        strConn = "Server=" + ServerName + ";Database=" + DatabaseName + ";User ID=" + QuoteConnectionValue(User) + ";Password=" + QuoteConnectionValue(Password) + ";";
                    else
                        strConn = @"Server=" + ServerName + ";Database=" + DatabaseName + ";Trusted_Connection=true;";
                }
                else if (string.Equals(this.Provider, "MySql", StringComparison.OrdinalIgnoreCase))
                {
                    strConn = "Provider=MySql;Server=" + ServerName + ";Database=" + DatabaseName + ";User ID=" + QuoteConnectionValue(User) + ";Password=" + QuoteConnectionValue(Password) + ";";
                }
                else
                {
                    strConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(PathResource, "database", "local archive system98.mdb");
                }
                return strConn;
            }
        }

        private static string QuoteConnectionValue(string value)
        {
            if (string.IsNullOrEmpty(value) || (value.IndexOfAny(new[] { ';', '=', '\'', '"' }) < 0 && value.Trim() == value))
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        public string GetTempResourceFolder(string tempFolderSuffix)
        {
            string strTemp = "Temp";

            if (tempFolderSuffix != "")
            {
                strTemp = strTemp + "_" + tempFolderSuffix.Trim();
            }
            return Path.Combine(this.PathResource, strTemp);
        }

        public Resource ShallowCopy()
        {
            return (Resource)this.MemberwiseClone();
        }


        public Resource GetTempResource(Resource sourceResource)
        {
            Resource orr = sourceResource.ShallowCopy();
            orr.PathResource = this.GetTempResourceFolder(this.Description);
            return orr;
        }

        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(Description))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(PathResource))
                {
                    return false;
                }

                return true;
            }
        }

        public bool ReadOnlyDB()
        {
            return !this.ModeRW;
        }

        public bool LocAux()
        {
            return this.ResourceType == ResourceDescriptionType.LOC || this.ResourceType == ResourceDescriptionType.AUX;
        }

        public bool TypeDbLocal()
        {
            switch (ResourceType)
            {
                case ResourceDescriptionType.LOC:
                    // PATIENT LOCAL DB (DATABASE)
                    return false;
                case ResourceDescriptionType.AUX:
                    // PATIENT AUXLOCAL DB (TEMP)
                    return true;
                case ResourceDescriptionType.REM:
                    // PATIENT REMOTE DB (ON CD)
                    return false;
                case ResourceDescriptionType.DAT:
                    // PATIENT PSG DB (temp)
                    return false;
                case ResourceDescriptionType.Unknown:
                    return false;
                case ResourceDescriptionType.STO:
                    //Storage
                    return false;
                case ResourceDescriptionType.STM:
                    //MultiStorage
                    return false;
                case ResourceDescriptionType.STC:
                    //CDORMultiStorage
                    return false;
                case ResourceDescriptionType.MOB:
                    //MobileStorage
                    return false;
                default:
                    return false;
            }

        }

        /// <summary>
        /// Checks whether the folder this resource is connected with is writable by the application<br />
        /// ATTENTION: this is the only working method to reliable check this. 
        ///            Manually testing any assigned access rights is NOT working because of exceptions when accessing the NTFS-lists
        /// </summary>
        /// <returns>true if read-only selected or no write-permissions for resource folder</returns>
        public bool IsResourceIOLocked()
        {
            //Controllo se il percorso indicato nella risorsa è una directory scrivibile o meno
            DirectoryInfo dirInfo = new DirectoryInfo(this.PathResource);
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                return true;
            }

            if (!IsDirectoryWritable(this.PathResource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the permission for a given folder
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        private bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Jet Data Provider -> old system
        /// </summary>
        /// <returns></returns>
        public bool IsResourceJetProvider()
        {
            return (this.Provider == "JET");
        }

        public bool HasSameDb(Resource resource)
        {
            return string.Equals(this.ConnectionString, resource.ConnectionString, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// check if the "Storage System98.mdb" file exists (inside the storage resource directory)
        /// </summary>
        /// <exception cref="InvalidOperationException">if an STO storage is accessed that is not defined as such in the resource file</exception>
        /// <returns></returns>
        public bool IsStorageInitialized()
        {
            if (this.ResourceType != ResourceDescriptionType.STO)
            {
                throw new System.InvalidOperationException("Resource is not a Storage resource");
            }

            return File.Exists(Path.Combine(this.PathResource, SettingsFiles.StorageSystem98));
        }

        public bool IsStorageMultiStorage()
        {
            return this.ResourceType == ResourceDescriptionType.STO ||
                this.ResourceType == ResourceDescriptionType.STM ||
                this is SpecialCases.AutoStorageResource;
        }
    }
    #endregion
}
