/*
 * Adds an asynchronous stream copy that writes each chunk to the destination and reports the
 * running byte total to an optional progress sink.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Zendeza.Framework.Utility
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Copies source to destination, reporting the bytes copied so far; returns the total.
        /// </summary>
        public static async Task<long> CopyToAsyncWithProgress(this Stream source, Stream destination, IProgress<long> progress, CancellationToken cancellationToken, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            long total = 0;
            int read;
            // The loop stops when a read returns 0 bytes at the end of the source, and a short
            // read writes only the bytes actually read.
            while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
            {
                await destination.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
                total += read;
                // Reports the total so far, not the chunk size: reads of 4096 then 1000 bytes
                // report 4096 then 5096, and a null progress skips reporting.
                progress?.Report(total);
            }
            return total;
        }
    }
}
