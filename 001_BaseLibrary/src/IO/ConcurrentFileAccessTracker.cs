/*
 * Records which processes are using a file by keeping a sidecar ".access_track" file beside it,
 * with one text line per process identity (machine, user, process id, process name). Attach and
 * Detach each take a separate lock file, read every line, add or remove this process's own line,
 * and rewrite the whole file through one shared FileStream. The stream is opened with read/write
 * sharing, so several trackers can hold it at once. Dispose detaches, closes the stream and then
 * tries to delete the sidecar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace BaseLibrary.IO {

    internal class ConcurrentFileAccessTracker : IDisposable {

        private readonly string trackFilePath;
        private readonly string customProcessName;
        private readonly FileStream trackFileStream;
        private bool isAttached;

        private ConcurrentFileAccessTrackerEntry currentEntry;

        public ConcurrentFileAccessTracker(string filePath)
            : this(filePath, null) {
        }

        public ConcurrentFileAccessTracker(string filePath, string customProcessName) {
            string fileDirectory = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            // The extension is dropped, so "dir/db.sqlite" gives "dir/db.access_track", and files
            // that differ only by extension share one tracker.
            trackFilePath = Path.Combine(fileDirectory, $"{fileName}.access_track");
            this.customProcessName = customProcessName;
            isAttached = false;

            // If the delete fails, for example because another tracker still holds the file, the
            // error is ignored and OpenOrCreate reuses the existing file with its entries.
            TryDeleteAccessTrackFile();
            trackFileStream = new FileStream(trackFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        public bool Attach() {
            if (isAttached) {
                return true;    // Already attached
            }

            var fileLock = TryCreateFileLock();
            if (fileLock == null) {
                return false;   // Timeout error or something
            }

            try {
                var entries = ReadTrackFileEntries(trackFileStream);

                string currentEntryStr = GetCurrentTrackFileEntry().ToString();
                // The duplicate check keeps a single line per identity, even if the same identity
                // attaches again after a restart.
                if (!entries.Any(e => AreEntriesEqual(e, currentEntryStr))) {
                    entries.Add(currentEntryStr);
                }

                WriteTrackFileEntries(trackFileStream, entries);
                // The flag is set only after the write succeeds; if anything throws, it stays
                // false and Attach returns false.
                isAttached = true;
                return true;
            } catch (Exception) {
                return false;
            } finally {
                // The lock file is released on every path, including failed reads and writes.
                fileLock.ReleaseLock();
            }
        }

        public bool Detach() {
            if (!isAttached) {
                return true;    // Already detached
            }

            var fileLock = TryCreateFileLock();
            if (fileLock == null) {
                return false;   // Timeout error or something
            }

            try {
                var entries = ReadTrackFileEntries(trackFileStream);

                string currentEntryStr = GetCurrentTrackFileEntry().ToString();
                for (int i = 0; i < entries.Count; ++i) {
                    if (AreEntriesEqual(entries[i], currentEntryStr)) {
                        // Only the first matching line is removed; the loop stops there.
                        entries.RemoveAt(i);
                        break;
                    }
                }

                WriteTrackFileEntries(trackFileStream, entries);
                isAttached = false;
                return true;
            } catch (Exception) {
                return false;
            } finally {
                fileLock.ReleaseLock();
            }
        }

        /// <summary>
        /// Reads without taking the lock file; the read happens now, but each line is parsed by
        /// FromString only when the result is enumerated.
        /// </summary>
        public IEnumerable<ConcurrentFileAccessTrackerEntry> GetAttachedEntries() {
            var entries = ReadTrackFileEntries(trackFileStream);
            return entries.Select(e => ConcurrentFileAccessTrackerEntry.FromString(e));
        }

        public ConcurrentFileAccessTrackerEntry GetCurrentTrackFileEntry() {
            // The entry is cached on first use, so its id and name stay fixed for the tracker's
            // lifetime; a blank custom name falls back to the real process name.
            if (currentEntry == null) {
                var currentProcess = Process.GetCurrentProcess();
                string processName = string.IsNullOrWhiteSpace(customProcessName) ? currentProcess.ProcessName : customProcessName;
                currentEntry = new ConcurrentFileAccessTrackerEntry(Environment.MachineName, Environment.UserName, currentProcess.Id, processName);
            }

            return currentEntry;
        }

        private List<string> ReadTrackFileEntries(FileStream fs) {
            fs.Seek(0, SeekOrigin.Begin);
            // The buffer size is the file length at this moment, and the whole file is read with a
            // single Read call.
            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            // Empty lines are dropped, so an empty file yields an empty list.
            return Encoding.UTF8.GetString(buffer).Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private void WriteTrackFileEntries(FileStream fs, List<string> entries) {
            byte[] buffer = Encoding.UTF8.GetBytes(String.Join(Environment.NewLine, entries));
            // The file is truncated before writing, so shorter content leaves no stale bytes; no
            // trailing newline is written.
            fs.SetLength(0);
            fs.Write(buffer, 0, buffer.Length);
            fs.Flush();
        }

        private bool AreEntriesEqual(string e1, string e2) {
            return e1.Equals(e2, StringComparison.CurrentCultureIgnoreCase);
        }

        private bool AreEntriesEqual(ConcurrentFileAccessTrackerEntry te1, ConcurrentFileAccessTrackerEntry te2) {
            return te1.MachineName.Equals(te2.MachineName, StringComparison.CurrentCultureIgnoreCase)
                && te1.UserName.Equals(te2.UserName, StringComparison.CurrentCultureIgnoreCase)
                && te1.ProcessId.Equals(te2.ProcessId)
                && te1.ProcessName.Equals(te2.ProcessName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Makes 20 attempts with a 15 ms sleep after each failure, about 300 ms in total, and
        /// returns null if the lock was never acquired.
        /// </summary>
        private FileLock TryCreateFileLock() {
            // try in 300ms
            int tries = 20;
            int delay = 15;
            var fileLock = new FileLock($"{trackFilePath}_lock");
            do {
                if (fileLock.TryAcquireLock()) {
                    return fileLock;
                }

                --tries;
                Thread.Sleep(delay);
            } while (tries > 0);

            return null;
        }

        private void TryDeleteAccessTrackFile() {
            try {
                File.Delete(trackFilePath);
            } catch (Exception) {
                /* ignored */
            }
        }

        public void Dispose() {
            // Detach runs first, while the stream is still open; the later delete fails silently
            // if other trackers still hold the file.
            Detach();
            trackFileStream.Dispose();
            TryDeleteAccessTrackFile();
        }
    }
}
