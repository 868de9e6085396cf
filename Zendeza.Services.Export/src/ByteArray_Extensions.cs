/*
 * Copies fixed-width fields between a byte buffer and byte or char arrays. Short input is padded,
 * and an out-of-range index is reported by returning false instead of throwing.
 */
using System.Text;

namespace Zendeza.Services.Export
{
    public static class ByteArray_Extensions
    {
        public static bool CopyFrom(this byte[] array, char[] source, byte pad, int offset, int length)
        {
            // Chars are encoded as ASCII first, so each becomes one byte and non-ASCII characters
            // become '?'.
            return CopyFrom(array, Encoding.ASCII.GetBytes(source), pad, offset, length);
        }

        public static bool CopyFrom(this byte[] array, byte[] source, byte pad, int offset, int length)
        {
            try
            {
                // Writes exactly length bytes: source bytes first, then pad. For example, "ab"
                // with length 4 and pad 32 gives a, b, space, space, and a longer source is cut at
                // length. An index past the buffer end stops the copy, but the bytes already
                // written stay.
                for (int j = 0; j < length; j++)
                {
                    if (j < source.Length)
                    {
                        array[offset + j] = (source[j]);
                    }
                    else
                    {
                        array[offset + j] = pad;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool CopyTo(this byte[] array, char[] destination, int offset, int length)
        {
            // The temporary buffer has the size of destination, so slots beyond length decode as
            // NUL chars. The chars are decoded even when the copy failed.
            var bytes = new byte[destination.Length];
            var result = CopyTo(array, bytes, offset, length);
            Encoding.ASCII.GetChars(bytes, 0, bytes.Length, destination, 0);
            return result;
        }

        public static bool CopyTo(this byte[] array, byte[] destination, int offset, int length)
        {
            try
            {
                for (int j = 0; j < length; j++)
                {
                    destination[j] = array[offset + j];
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
