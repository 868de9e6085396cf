using System;
using System.IO;
using System.Text;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// FileStream Extension methods for common Write/Read for binary file editing.
    /// </summary>
    public static class FileStream_Extensions
    {
        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Double data, Int32 offset)
        {
            return Write(stream, BitConverter.GetBytes(data), 0, offset, sizeof(Double));
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Single data, Int32 offset)
        {
            return Write(stream, BitConverter.GetBytes(data), 0, offset, sizeof(Single));
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, UInt16 data, Int32 offset)
        {
            return Write(stream, BitConverter.GetBytes(data), 0, offset, sizeof(UInt16));
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, UInt32 data, Int32 offset)
        {
            return Write(stream, BitConverter.GetBytes(data), 0, offset, sizeof(UInt32));
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Int64 data, Int32 offset)
        {
            return Write(stream, BitConverter.GetBytes(data), 0, offset, sizeof(Int64));
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Char[,] data, Byte pad, Int32 offset, Int32 width, Int32 count)
        {
            Boolean result = true;

            for (Int32 i = 0; i < count; i++)
            {
                Char[] arr = new Char[width];

                for (Int32 j = 0; j < width; j++)
                {
                    arr[j] = data[i, j];
                }

                result &= Write(stream, arr, pad, offset + (i * width), width);
            }
            
            return result;
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Char[] data, Byte pad, Int32 offset, Int32 maxlen)
        {
            return Write(stream, Encoding.ASCII.GetBytes(data), pad, offset, maxlen);
        }

        /// <summary>
        /// Writes <param name="data"></param> as sequence of bytes into <param name="stream"></param> using <param name="offset"></param>.
        /// Returns true on successful write.
        /// </summary>
        public static Boolean Write(this FileStream stream, Byte[] data, Byte pad, Int32 offset, Int32 maxlen)
        {
            try
            {
                stream.Seek(offset, SeekOrigin.Begin);

                for (Int32 i = 0; i < maxlen; i++)
                {
                    if (data.Length <= i)
                    {
                        stream.WriteByte(pad);
                    }
                    else
                    {
                        stream.WriteByte(data[i]);
                    }
                }
            }
            catch
            {
                // Either seek or write operation fails.
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Double data, Int32 offset)
        {
            Byte[] dataArray = new Byte[sizeof(Double)];
            Boolean result = Read(stream, ref dataArray, offset, sizeof(Double));

            if (result)
            {
                data = BitConverter.ToDouble(dataArray, 0);
            }

            return result;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Single data, Int32 offset)
        {
            Byte[] dataArray = new Byte[sizeof(Single)];
            Boolean result = Read(stream, ref dataArray, offset, sizeof(Single));

            if (result)
            {
                data = BitConverter.ToSingle(dataArray, 0);
            }

            return result;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref UInt16 data, Int32 offset)
        {
            Byte[] dataArray = new Byte[sizeof(UInt16)];
            Boolean result = Read(stream, ref dataArray, offset, sizeof(UInt16));

            if (result)
            {
                data = BitConverter.ToUInt16(dataArray, 0);
            }

            return result;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref UInt32 data, Int32 offset)
        {
            Byte[] dataArray = new Byte[sizeof(UInt32)];
            Boolean result = Read(stream, ref dataArray, offset, sizeof(UInt32));

            if (result)
            {
                data = BitConverter.ToUInt32(dataArray, 0);
            }

            return result;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Int64 data, Int32 offset)
        {
            Byte[] dataArray = new Byte[sizeof(Int64)];
            Boolean result = Read(stream, ref dataArray, offset, sizeof(Int64));

            if (result)
            {
                data = BitConverter.ToInt64(dataArray, 0);
            }

            return result;
        }

        /// <summary>            
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Char[,] data, Int32 offset, Int32 width, Int32 count)
        {
            Boolean result = true;

            for (Int32 i = 0; i < count; i++)
            {
                Byte[] arr = new Byte[width];
                Boolean rowResult = Read(stream, ref arr, offset + (i * width), width);
                result &= rowResult;

                if (rowResult)
                {
                    for (Int32 j = 0; j < width; j++)
                    {
                        data[i, j] = (Char)arr[j];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Char[] data, Int32 offset, Int32 maxlen)
        {
            Byte[] arr = new Byte[maxlen];
            Boolean result = Read(stream, ref arr, offset, maxlen);

            if (result)
            {
                data = Encoding.GetEncoding(28591).GetChars(arr);
            }

            return result;
        }

        /// <summary>            
        /// Read a sequence of bytes from <param name="stream"></param> using <param name="offset"></param> into <param name="data"></param>. 
        /// Returns true on successfull read.
        /// </summary>
        public static Boolean Read(this FileStream stream, ref Byte[] data, Int32 offset, Int32 maxlen)
        {
            try
            {
                stream.Seek(offset, SeekOrigin.Begin);
                var arr = new Byte[maxlen];
                Int32 total = 0;
                Int32 n;
                while (total < maxlen && (n = stream.Read(arr, total, maxlen - total)) > 0)
                {
                    total += n;
                }

                if (total < maxlen)
                {
                    return false;
                }

                data = arr;
            }
            catch
            {
                // Either seek or read operation fails.
                return false;
            }

            return true;
        }
    }
}
