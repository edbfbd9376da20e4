/*
 * Holds an exclusive lock on a path by keeping a FileStream open with no sharing until ReleaseLock
 * or Dispose.
 */
using System;
using System.IO;

namespace BaseLibrary.IO
{
    internal class FileLock : IDisposable
    {
        private readonly string lockPath;
        private FileStream lockStream;

        public FileLock(string lockPath)
        {
            this.lockPath = lockPath;
        }

        public bool TryAcquireLock()
        {
            try
            {
                if (!File.Exists(lockPath))
                {
                    lockStream = new FileStream(lockPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    return true;
                }
                else
                {
                    // A leftover file is moved aside and deleted before a new one is created;
                    // while another holder keeps it open, the move or delete throws and the result
                    // is false.
                    string tempPath = lockPath + "_tmp";
                    File.Move(lockPath, tempPath);
                    File.Delete(tempPath);
                    lockStream = new FileStream(lockPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public void ReleaseLock()
        {
            if (lockStream != null)
            {
                lockStream.Close();
                File.Delete(lockPath);
            }
        }

        /// <summary>
        /// Only closes the stream, leaving the file on disk for the next TryAcquireLock to move
        /// aside.
        /// </summary>
        public void Dispose()
        {
            if (lockStream != null)
            {
                lockStream.Dispose();
            }
        }
    }
}
