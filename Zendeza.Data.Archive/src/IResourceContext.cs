/*
 * Extends the save contract with a settable Resource list and a read-only connection string list,
 * and requires disposal through IDisposable.
 */
using System;
using System.Collections.Generic;

using Zendeza.Domain.Archive.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Archive
{
    #region Resource_Context
    public interface IResourceContext : IDataContext, IDisposable
    {
        List<Resource> Resources { get; set; }

        List<string> ConnectionStringList { get; }
    }
    #endregion
}
