using System;

namespace Zendeza.Data.SrcDerivation
{
    /// <summary>
    /// Factory returning the context of an external SRC matrix file.
    /// </summary>
    public class ExternalSrcMatrixContextFactory
    {
        public static IMatrixContext GetExternalSrcMatrixContext(string externalSrcMatrixFullPath)
        {
            if (string.IsNullOrEmpty(externalSrcMatrixFullPath))
            {
                throw new ArgumentNullException($"External SrcMatrix is null!");
            }

            return new ExternalSrcMatrixContext(externalSrcMatrixFullPath);
        }
    }
}
