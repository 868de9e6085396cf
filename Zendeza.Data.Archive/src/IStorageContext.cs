/*
 * Exposes storages as a list and as two string-keyed serializable dictionaries, all read-only to
 * callers, plus RefreshStorages; unlike IResourceContext it does not extend IDataContext.
 */
using System.Collections.Generic;

using Zendeza.Domain.Archive.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Archive
{
    #region Storage_Context
    public interface IStorageContext
    {
        SerializableDictionary<string, Storage> StorageDictionary { get; }

        SerializableDictionary<string, Storage> MultistorageDictionary { get; }

        List<Storage> Storages { get; }

        void RefreshStorages();
    }
    #endregion
}
