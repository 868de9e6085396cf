/*
 * Reads the resource list from a Jet database through OLE DB, joining Resource_List with
 * Resource_Type and mapping each row to a Resource. The list loads lazily on first access, and
 * only RefreshResources reloads it. Assigning the list and saving both throw, so this context only
 * reads. Paths starting with INSTALLDIR$ are turned into absolute paths under the folder two
 * levels above the database file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Common.Logging;
using Zendeza.Data.Archive;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Types;
using Zendeza.Framework.Utility;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace Zendeza.Data.Archive
{
	public sealed class ResourceContext4 : IResourceContext
	{
		private static readonly ILog log = LogManager.GetCurrentClassLogger();
		private readonly string connectionString;

		public ResourceContext4(string fullPath) {
		    FullPath = fullPath;
           // Each query opens the file at fullPath through the Jet 4.0 OLE DB provider named in
           // this string.
           connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fullPath;
		}

        public string FullPath { get; }

		private List<Resource> resources;
		public List<Resource> Resources
		{
			get
			{
				if (resources == null) resources = GetAllResources();
				return resources;
			}
			set => throw new NotImplementedException("set resources");
		}

        private List<string> connectionStringList;

        public List<string> ConnectionStringList
		{
			get
			{
				// RefreshResources does not clear this cache, so the list reflects the resources
				// as they were when it was first used.
				if (connectionStringList == null) connectionStringList = GetAllConnectionStringList();
				return connectionStringList;
			}
        }

        private List<string> GetAllConnectionStringList() => Resources.Select(r => r.ConnectionString).Distinct().ToList();

        private DataTable CreateQueryDataTable(string query)
		{
			var adp = new OleDbDataAdapter(query, connectionString);
			var builder = new OleDbCommandBuilder(adp);
			var dt = new DataTable();
			// Fill opens and closes the connection itself, so no connection stays open between
			// queries.
			adp.Fill(dt);
			return dt;
		}

        private Resource FromDataRow(DataRow dataRow)
        {
            var resource = new Resource();

            resource.LegacyID = dataRow.Field<Int32>("ID_Resource");
            // The integer ID becomes the first field of a Guid whose other fields are zero. For
            // example, ID 5 gives 00000005-0000-0000-0000-000000000000, from which
            // ResourceContext's LegacyID derivation recovers 5.
            resource.ID = new Guid(resource.LegacyID, 0, 0, new byte[8]);

            resource.Description = dataRow.Field<string>("Res_Desc");
            resource.PathResource = dataRow.Field<string>("Res_Path");
            resource.Visible = dataRow.Field<Boolean>("Res_Visible");
            // The join returns Res_Mode and Res_Removable from both tables, so these two are read
            // by their Resource_List-qualified names.
            resource.ModeRW = dataRow.Field<Boolean>("Resource_List.Res_Mode");
			resource.Removable = dataRow.Field<Boolean>("Resource_List.Res_Removable");
            resource.DoubleSide = dataRow.Field<Boolean>("Res_Double");

            try
            {
                resource.ResourceType = (ResourceDescriptionType)Enum.Parse(typeof(ResourceDescriptionType), dataRow.Field<String>("Res_Type_Desc"));
            }
            catch
            {
                // An unknown or missing type name falls back to LOC rather than dropping the row.
                resource.ResourceType = ResourceDescriptionType.LOC;
            }

            resource.Provider = dataRow.Field<string>("Res_Provider");
            resource.ServerName = dataRow.Field<string>("Res_ServerName");
            resource.DatabaseName = dataRow.Field<string>("Res_DBName");

            resource.User = dataRow.Field<string>("Res_UserID");
            resource.Password = dataRow.Field<string>("Res_Password");
            // As in the XML context, SQL authentication is inferred only when both the user and
            // the password are non-empty.
            if (!string.IsNullOrEmpty(resource.User) && !string.IsNullOrEmpty(resource.Password))
                resource.UseSqlAuthentication = true;

            //Convert Access Path to Relative Path
            if (resource.PathResource != null && resource.PathResource.ToUpper().StartsWith("INSTALLDIR$"))
            {
                try
                {
                    var di = Directory.GetParent(Directory.GetParent(FullPath).FullName);
                    resource.PathResource = di.FullName + resource.PathResource.Substring("INSTALLDIR$".Length);
                }
                catch (Exception)
                {
                    log.ErrorFormat("Error converting resource {0} - [{1}]", resource.Description, resource.PathResource);
                }
            }


            return resource;
        }

		private List<Resource> GetAllResources()
        {
            // The INNER JOIN means a resource appears only if its Res_Type matches a Resource_Type
            // row. Any query error propagates to the caller of Resources.
            var myResults = CreateQueryDataTable("SELECT Resource_List.ID_Resource, Resource_List.Res_Desc, Resource_List.Res_Path, Resource_List.Res_DBLink, Resource_List.Res_Visible, Resource_List.Res_Mode, Resource_List.Res_Removable, Resource_List.Res_Double, Resource_List.Res_Type, Resource_List.Res_Icon, Resource_List.Res_Provider, Resource_List.Res_ServerName, Resource_List.Res_DBName, Resource_List.Res_UserID, Resource_List.Res_Password, Resource_List.Res_VisibleSpace, Resource_List.Res_Pool_IP, Resource_List.Res_PEA_Profile, Resource_List.Res_PEA_File, Resource_Type.Res_Type, Resource_Type.Res_Type, Resource_Type.Res_Description, Resource_Type.Res_Type_Desc, Resource_Type.Res_Type_Ext, Resource_Type.Res_Mode, Resource_Type.Res_Removable FROM Resource_Type INNER JOIN Resource_List ON Resource_Type.Res_Type = Resource_List.Res_Type").AsEnumerable().Select(myRow => myRow);

			List<Resource> result = new List<Resource>();
            foreach (DataRow item in myResults)
                result.Add(FromDataRow(item));
            return result;
        }

        /// <summary>
        /// Forzo il download di tutte le entità
        /// </summary>
        public void RefreshResources()
        {
            log.Debug("RefreshResources");
            // The cached list is replaced from the database, while ConnectionStringList keeps its
            // earlier value.
            resources = GetAllResources();
        }

        /// <summary>
        /// The legacy resource list is read-only.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false)
        {
            throw new NotSupportedException("The legacy resource list is read-only");
        }

        public void Dispose()
        {
        }
    }
}
