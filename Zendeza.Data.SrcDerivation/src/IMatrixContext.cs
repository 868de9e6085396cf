using System;
using System.Collections.Generic;
using Zendeza.Data.Common;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.SrcDerivation
{
    /// <summary>
    /// Context of a source-derivation (SRC) matrix file.
    /// </summary>
    public interface IMatrixContext : IDataContext, IDisposable
    {
        List<SrcMatrix> SrcMatrixes { get; set; }
    }
}
