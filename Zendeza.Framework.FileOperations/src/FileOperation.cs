using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using Zendeza.Framework.Utility;

namespace Zendeza.Framework.FileOperations
{
    public static class FileOperation
    {
        private const int copyBufferSize = 81920;

        /// <summary>
        /// Opens a file for reading and writing, letting others read it; when it is locked by
        /// another writer, marked read-only or not writable by this user, opens it read-only
        /// instead. isReadOnly tells which way it was opened.
        /// </summary>
        public static SafeStream OpenFile(string path, bool readOnly, out bool isReadOnly)
        {
            if (!readOnly)
            {
                try
                {
                    if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == 0)
                    {
                        isReadOnly = false;
                        return new SafeStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            isReadOnly = true;
            return new SafeStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Copies length bytes from offset of source to the same place of destination.
        /// </summary>
        public static void CopyStream(SafeStream source, SafeStream destination, long offset, long length)
        {
            var buffer = new byte[copyBufferSize];
            for (long done = 0; done < length; )
            {
                int count = (int)Math.Min(buffer.Length, length - done);
                source.SafeRead(offset + done, buffer, count);
                destination.SafeWrite(offset + done, buffer, count);
                done += count;
            }
        }

        /// <summary>
        /// True when another process holds the file so that it cannot be opened exclusively.
        /// </summary>
        public static bool IsFileIoLocked(string path)
        {
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static void CreateDirectoryFromFilePath(string filePath)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }

        /// <summary>
        /// Removes the folder of a file when it is left empty (undoing CreateDirectoryFromFilePath).
        /// </summary>
        public static void DeleteDirectoryFromFilePath(string filePath)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0)
            {
                Directory.Delete(folder);
            }
        }

        public static void DeleteIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static bool ExistSameLengthFile(string sourcePath, string destinationPath)
        {
            return File.Exists(sourcePath) && File.Exists(destinationPath)
                && new FileInfo(sourcePath).Length == new FileInfo(destinationPath).Length;
        }

        /// <summary>
        /// Moves a file to a new path, replacing nothing.
        /// </summary>
        public static void RenameFile(string sourcePath, string destinationPath)
        {
            File.Move(sourcePath, destinationPath);
        }

        public static void MoveToRecycleBin(string path)
        {
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }
    }
}
