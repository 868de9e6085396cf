/*
 * Declares a disposable, saveable montage list whose entries can be reloaded one at a time by
 * Guid.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common

{
    public interface IExternalMontageContext : IDataContext, IDisposable
    {
        void ReloadMontage(Guid id);
        List<Montage> Montages { get; set; }
    }
}
