/*
 * Guards a resource across processes and machines with a lock file in a given directory; the file
 * records the owner's machine name and process ID, one per line. Acquiring creates the file only
 * if none exists, and a call from the process that already holds the file also succeeds. Releasing
 * or disposing deletes the file only when this process owns it. I/O failures are reported as a
 * false result rather than an exception.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BaseLibrary.IO
{
    public class CrossMachineLock : IDisposable
    {
        #region members

        private readonly string filePath;
        private bool disposed;

        #endregion
        #region properties

        #endregion
        #region events

        #endregion
        #region constructors

        public CrossMachineLock(string directory, string fileName)
        {
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentException("Please provide a valid directory", "directory");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Please provide a valid file name", "fileName");
            }
            this.filePath = Path.Combine(directory, fileName);
        }

        #endregion
        #region methods
        /// <summary>
        /// Any other owner, or a lock file that cannot be read or parsed, gives false: an
        /// unreadable file makes ReadLockFile return null, and the exception from reading its
        /// members is caught below.
        /// </summary>
        public bool TryAcquireLock()
        {
            try
            {
                if (DoesLockFileExist())
                {
                    var lockInfo = ReadLockFile();
                    // Both machine name and process ID must match, since process IDs repeat across
                    // machines.
                    if (lockInfo.MachineName == Environment.MachineName && lockInfo.ProcessID == Process.GetCurrentProcess().Id)
                    {
                        return true;
                    }
                    return false;
                }
                // CreateLockFile can still fail if another process creates the file between the
                // existence check and this call.
                return CreateLockFile();
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public bool ReleaseLock()
        {
            // Ownership is checked through TryAcquireLock, which would create the file if it were
            // missing, so the existence check has to come first.
            if (DoesLockFileExist() && TryAcquireLock())
            {
                DeleteLockFile();
                return true;
            }
            return false;
        }

        private bool CreateLockFile()
        {
            try
            {
                // CreateNew fails when the file already exists, so only one creator wins even if
                // several passed the existence check together.
                using (FileStream fileStream = new FileStream(filePath, FileMode.CreateNew))
                {
                    using (StreamWriter streamWriter = new StreamWriter(fileStream))
                    {
                        LockFileData lockFileData = new LockFileData();
                        streamWriter.WriteLine(lockFileData.MachineName);
                        streamWriter.WriteLine(lockFileData.ProcessID);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null for a missing file, a read error, or a second line that is not a number.
        /// </summary>
        private LockFileData ReadLockFile()
        {
            if (!DoesLockFileExist())
            {
                return null;
            }
            try
            {
                // Read only and shared, so pollers reading at the same time neither block each
                // other nor the owner's delete.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string machine = streamReader.ReadLine();
                        string processIdStr = streamReader.ReadLine();
                        int processId = -1;
                        if (!int.TryParse(processIdStr, out processId))
                        {
                            return null;
                        }
                        return new LockFileData(machine, processId);
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        private void DeleteLockFile()
        {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception e)
            {
                //Do nothing
            }
        }

        private bool DoesLockFileExist()
        {
            return File.Exists(filePath);
        }

        #endregion
        #region IDisposable Support

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            CleanUpManagedResources();
        }

        /// <summary>
        /// Releases the lock only once; a file owned by another process stays in place.
        /// </summary>
        protected virtual void CleanUpManagedResources()
        {
            if (disposed)
            {
                return;
            }
            ReleaseLock();
            disposed = true;
        }

        private class LockFileData
        {
            public string MachineName { get; private set; }
            public int ProcessID { get; private set; }

            public LockFileData(string machineName, int processId)
            {
                MachineName = machineName;
                ProcessID = processId;
            }

            /// <summary>
            /// Describes the current process, as written into a new lock file.
            /// </summary>
            public LockFileData()
                : this(Environment.MachineName, Process.GetCurrentProcess().Id)
            {
            }
        }

        #endregion
    }
}
