/*
 * Keeps an in-memory catalogue of storage databases, each a Jet file read over OLE DB, in two
 * path-keyed dictionaries plus a combined list. The constructor and both RefreshStorages overloads
 * fill the dictionaries through GetStorageFromPath, which yields null for a missing or unreadable
 * file. Null entries stay in the dictionaries so later refreshes can retry them, but the Storages
 * list is always rebuilt without them. AddNewStorage creates a new database file, writes its four
 * descriptor rows, and registers it. GetStorageFromPath reads those same four rows back in that
 * order.
 */
using System;
using Zendeza.Framework.Utility;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Zendeza.Domain.Archive.Entities;
using Common.Logging;

namespace Zendeza.Data.Archive
{
    public class StorageContext : IStorageContext
    {
        #region Fields

        private static readonly ILog log =  LogManager.GetCurrentClassLogger();

        #endregion

        #region Properties

        /// <summary>
        /// Holds regular storages keyed by full file path; a value may be null when the file could
        /// not be read.
        /// </summary>
        public SerializableDictionary<string, Storage> StorageDictionary { get; set; }

        /// <summary>
        /// Holds multistorage databases keyed by full file path; a value may be null until a
        /// refresh reads it successfully.
        /// </summary>
        public SerializableDictionary<string, Storage> MultistorageDictionary { get; set; }

        /// <summary>
        /// Combined non-null storages from both dictionaries, rebuilt after every refresh.
        /// </summary>
        public List<Storage> Storages { get; set; }

        #endregion

        #region ctor

        private StorageContext()
        { }

        /// <summary> Create a collection of all storages inside the given path </summary>
        /// <param name="storagePaths">path where to find the databse Storages</param>
        public StorageContext(List<string> storagePaths, List<string> multistoragePaths)
        {
            log.DebugFormat("ctor StorageContext: {0} --- {1}",string.Join(",",storagePaths), string.Join(",",multistoragePaths));
            StorageDictionary = new SerializableDictionary<string, Storage>();

            // Each path gets an entry even when its file is missing, so a later refresh can retry
            // it.
            foreach (string fullPath in storagePaths)
            {
                Storage storage = GetStorageFromPath(fullPath);
                StorageDictionary.Add(fullPath, storage);
            }

            
            MultistorageDictionary = new SerializableDictionary<string, Storage>();

            foreach (string fullPath in multistoragePaths)
            {
                Storage storage = GetStorageFromPath(fullPath);
                MultistorageDictionary.Add(fullPath, storage);
            }

            // Regular storages come first, then multistorages, and nulls are dropped only from
            // this list.
            Storages = StorageDictionary.Values.ToList();
            Storages.AddRange(MultistorageDictionary.Values.ToList());
            Storages.RemoveAll(s => s == null);

            log.Trace("End ctor StorageContext");
        }
        #endregion

        /// <summary>
        /// Returns null when the file does not exist or when querying or parsing T_STOVersion
        /// throws; the exception is logged as a warning.
        /// </summary>
        private Storage GetStorageFromPath(string fullPath)
        {
            log.DebugFormat("GetStorage '{0}'", fullPath);
            if (!System.IO.File.Exists(fullPath))
            {
                return null;
            }

            string myProvider = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fullPath;
            DataTable dt;
            Storage storage = new Storage();
            try
            {
                // The first four rows are expected as "Key:Value" text in the order Version,
                // description, archive name, storage ID, matching the inserts in
                // InitializeStorageDb.
                dt = CreateQueryDataTable("SELECT * FROM T_STOVersion", myProvider);

                IEnumerable<DataRow> result = dt.AsEnumerable().Select(myRow => myRow);
                // Each value is the text after the first colon, so a row "Version:3" gives "3";
                // fewer than four rows or a row with no colon throws and yields null.
                storage.Version = result.ElementAt(0).ItemArray[0].ToString().Split(':')[1];
                storage.Name = result.ElementAt(1).ItemArray[0].ToString().Split(':')[1];
                storage.ArchName = result.ElementAt(2).ItemArray[0].ToString().Split(':')[1];
                // A non-numeric ID row makes Convert.ToInt32 throw, which is also caught and turns
                // the result into null.
                storage.ID = Convert.ToInt32(result.ElementAt(3).ItemArray[0].ToString().Split(':')[1]);
            }
            catch (Exception ex)
            {
                log.WarnFormat("GetStorageFromPath [{0}]: {1} ", fullPath, ex.ToString());
                return null;
            }
            // Splitting "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\sto\a.sto" on '=' gives
            // three parts, and part 2 is the file path.
            string actualPath = myProvider.Split('=')[2];
            // For that path the directory plus a trailing backslash is "C:\sto\".
            storage.PathStorage = System.IO.Path.GetDirectoryName(actualPath) + @"\";

            log.TraceFormat("added storage: {0}", storage.PathStorage);

            return storage;
        }

        /// <summary>   Creates a query data table from specified query </summary>
        /// <param name="query"> The selection query as a string </param>
        /// <param name="connectionString">The connection string used to connect to the database</param>
        /// <returns>Returns a data table containing the results of the query. </returns>
        private DataTable CreateQueryDataTable(string query, string connectionString)
        {
            log.TraceFormat("CreateQueryDataTable: {0} - {1}", query, connectionString);
            // Fill opens and closes the connection itself, so no explicit connection handling is
            // needed here.
            var adapter = new OleDbDataAdapter(query, connectionString);
            OleDbCommandBuilder builder = new OleDbCommandBuilder(adapter);
            var dt = new DataTable();
            adapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Re-reads every regular storage, but re-reads a multistorage only when its last read gave
        /// null, so a readable multistorage keeps its first result.
        /// </summary>
        public void RefreshStorages()
        {
            log.Debug("RefreshStorages");
            foreach (var sto in StorageDictionary.ToList())
            {
                var refreshedSto = GetStorageFromPath(sto.Key);
                StorageDictionary[sto.Key] = refreshedSto;
            }

            Storages = StorageDictionary.Values.ToList();
            foreach (var multi in MultistorageDictionary.ToList())
            {
                if (multi.Value == null)
                {
                    var refreshedSto = GetStorageFromPath(multi.Key);
                    MultistorageDictionary[multi.Key] = refreshedSto;
                    log.DebugFormat("Refreshed MultiStorage {0}", multi.Key);
                }
            }

            // The list is rebuilt here from both dictionaries, which covers the multistorage
            // changes made just above.
            Storages = StorageDictionary.Values.ToList();
            Storages.AddRange(MultistorageDictionary.Values.ToList());
            Storages.RemoveAll(s => s == null);
        }

        /// <summary>
        /// Adds paths not yet known and re-reads known regular storages; known multistorages are
        /// re-read only when null. Paths absent from the arguments stay in the dictionaries.
        /// </summary>
        public void RefreshStorages(List<string> storagePaths, List<string> multistoragePaths)
        {
            log.TraceFormat("RefreshStorages to refresh: {0} --- {1}", 
                string.Join(",", storagePaths), string.Join(",", multistoragePaths));
            foreach (var s in storagePaths)
            {
                Storage storage;
                if (!StorageDictionary.TryGetValue(s, out storage))
                {
                    storage = GetStorageFromPath(s);
                    StorageDictionary.Add(s, storage);
                    log.DebugFormat("Added Storage {0}", s);
                }
                else
                {
                    storage = GetStorageFromPath(s);
                    StorageDictionary[s] = storage;
                    log.DebugFormat("Refreshed Storage {0}", s);
                }
            }

            Storages = StorageDictionary.Values.ToList();
            foreach (var s in multistoragePaths)
            {
                Storage storage;
                if (!MultistorageDictionary.TryGetValue(s, out storage))
                {
                    storage = GetStorageFromPath(s);
                    MultistorageDictionary.Add(s, storage);
                    log.DebugFormat("Added Storage {0} of multistorage", s);
                }
                else if (storage == null)
                {
                    storage = GetStorageFromPath(s);
                    MultistorageDictionary[s] = storage;
                    log.DebugFormat("Refreshed Storage {0} of multistorage", s);
                }
            }

            // Rebuilt from both dictionaries after both loops, dropping any null entries.
            Storages = StorageDictionary.Values.ToList();
            Storages.AddRange(MultistorageDictionary.Values.ToList());
            Storages.RemoveAll(s => s == null);
        }

        /// <summary>
        /// Returns false as soon as creating the file or writing its descriptor rows fails, leaving
        /// the dictionaries untouched.
        /// </summary>
        public bool AddNewStorage(Storage storage)
        {
            //The creation of STO file needs administrator privileges 
            if (!CreateStorageDb(storage))
            {
                return false;
            }

            if (!InitializeStorageDb(storage))
            {
                return false;
            }

            Storage st;
            // The dictionary key is the storage folder joined with the standard storage file name,
            // the same form of key the path-based constructor uses.
            string storagePath = System.IO.Path.Combine(storage.PathStorage, Zendeza.Domain.Archive.SettingsFiles.StorageSystem98);
            // An already registered path is not replaced, and true is still returned.
            if (!StorageDictionary.TryGetValue(storagePath, out st))
            {
                StorageDictionary.Add(storagePath, storage);
                Storages.Add(storage);
                log.DebugFormat("Added Storage {0}", storage.PathStorage);
            }

            return true;
        }

        /// <summary>
        /// Compares IDs with the highest-ID storage in Storages; with no storages it returns false.
        /// </summary>
        public bool IsLastStorage(Storage storage)
        {
            Storage lastStorage = GetLastStorage();
            if (lastStorage == null)
            {
                return false;
            }

            return lastStorage.ID == storage.ID;
        }




        #region Private Methods

        /// <summary>
        /// Builds a Jet database containing a single T_STOVersion table with one text column,
        /// FreeText; any exception yields false without logging.
        /// </summary>
        private bool CreateStorageDb(Storage storage)
        {
            bool result;
            // The catalog and table are COM objects created from their class IDs and cast to the
            // ADOX interfaces.
            ADOX.Catalog myCatalog = (ADOX.Catalog)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00000602-0000-0010-8000-00AA006D2EA4")));
            ADOX.Table myTable = (ADOX.Table)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00000609-0000-0010-8000-00AA006D2EA4")));

            //Define table
            myTable.Name = "T_STOVersion";
            myTable.Columns.Append("FreeText", ADOX.DataTypeEnum.adVarWChar, 0);

            try
            {
                //Create jet db
                myCatalog.Create(storage.ConnectionString + "; Jet OLEDB:Engine Type=5");
                // The table can only be appended after Create, since Create is what opens the new
                // database on the catalog.
                myCatalog.Tables.Append(myTable);
                //Close connection
                (myCatalog.ActiveConnection as ADODB.Connection)?.Close();

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens its own connection per call, so each of the four descriptor rows is written in a
        /// separate connection.
        /// </summary>
        private void InsertRowInStorageDb(string connectionString, string value)
        {
            using (OleDbConnection con = new OleDbConnection(connectionString))
            {
                // OLE DB binds "?" placeholders by position, so the single added parameter fills
                // the only placeholder.
                OleDbCommand command = new OleDbCommand("Insert into [T_STOVersion] (FreeText) VALUES (?)", con);
                con.Open();
                command.Parameters.AddWithValue("FreeText", value);
                command.ExecuteNonQuery();
                con.Close();
            }
        }

        /// <summary>
        /// Writes the four "Key:Value" rows in the order GetStorageFromPath reads them; changing
        /// this order breaks reading the storage back.
        /// </summary>
        private bool InitializeStorageDb(Storage storage)
        {
            try
            {
                InsertRowInStorageDb(storage.ConnectionString, "Version:" + storage.Version);
                InsertRowInStorageDb(storage.ConnectionString, "DESCRIPTION:" + storage.Name);
                InsertRowInStorageDb(storage.ConnectionString, "ARCHNAME:" + storage.ArchName);
                InsertRowInStorageDb(storage.ConnectionString, "IDSTORAGE:" + storage.ID);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("InitializeStorageDb error: {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Orders by ID ascending and takes the last, so it returns the highest-ID storage, or null
        /// when Storages is empty.
        /// </summary>
        public Storage GetLastStorage()
        {
            return Storages.OrderBy(s => s.ID).LastOrDefault();
        }
        #endregion
    }
}
