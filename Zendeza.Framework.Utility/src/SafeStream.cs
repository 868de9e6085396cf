using System;
using System.IO;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Stream over a file whose positioned reads and writes are atomic: each SafeRead or SafeWrite
    /// seeks and transfers under a lock on this instance. Callers also lock the stream around
    /// batches of calls, so the monitor is the stream itself (re-entrant).
    /// </summary>
    public class SafeStream : Stream
    {
        private readonly Stream inner;

        public SafeStream(string path, FileMode mode)
            : this(new FileStream(path, mode))
        {
        }

        public SafeStream(string path, FileMode mode, FileAccess access, FileShare share)
            : this(new FileStream(path, mode, access, share))
        {
        }

        public SafeStream(Stream inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }
            this.inner = inner;
        }

        /// <summary>
        /// Reads exactly count bytes at position into buffer; a short read throws.
        /// </summary>
        public void SafeRead(long position, byte[] buffer, int count)
        {
            lock (this)
            {
                inner.Seek(position, SeekOrigin.Begin);
                int done = 0;
                while (done < count)
                {
                    int read = inner.Read(buffer, done, count - done);
                    if (read <= 0)
                    {
                        throw new EndOfStreamException(string.Format("Read {0} of {1} bytes at position {2}", done, count, position));
                    }
                    done += read;
                }
            }
        }

        /// <summary>
        /// Writes count bytes of buffer at position; writing past the end extends the stream.
        /// </summary>
        public void SafeWrite(long position, byte[] buffer, int count)
        {
            lock (this)
            {
                inner.Seek(position, SeekOrigin.Begin);
                inner.Write(buffer, 0, count);
            }
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanSeek { get { return inner.CanSeek; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override long Length { get { lock (this) { return inner.Length; } } }

        public override long Position
        {
            get { lock (this) { return inner.Position; } }
            set { lock (this) { inner.Position = value; } }
        }

        public override void Flush()
        {
            lock (this)
            {
                inner.Flush();
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (this)
            {
                return inner.Read(buffer, offset, count);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            lock (this)
            {
                return inner.Seek(offset, origin);
            }
        }

        public override void SetLength(long value)
        {
            lock (this)
            {
                inner.SetLength(value);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (this)
            {
                inner.Write(buffer, offset, count);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
