/*
 * Wraps the same CyvizaDb800 COM operations as CyvizaDb800Tools in an object that creates one COM
 * instance in its constructor and reuses it for every call. The instance is released only by
 * Dispose or, if Dispose is never called, by the finalizer. Each operation still starts the
 * foreground poller before its blocking InvokeMember call and cancels it in finally. Here
 * CompactDatabase returns false on any exception, and the poller can also find the tool through
 * the process id the COM object reports. A wrapper must not be used after Dispose, since its
 * instance field is then null.
 */
using BaseLibrary.GlobalEnums;
using BaseLibrary.Misc;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BaseLibrary.Database;

namespace BaseLibrary.CyvizaDb800
{
    internal class CyvizaDb800Wrapper : IDisposable
    {
        /// <summary>
        /// Resolved once from the ProgID. If the ProgID is not registered, this is null and the
        /// constructor throws from CreateInstance; the finalizer then finds a null instance and
        /// does nothing.
        /// </summary>
        private readonly Type db800Type;
        /// <summary>
        /// Not readonly because FreeDb800Instance sets it to null, which makes a second release do
        /// nothing.
        /// </summary>
        private object db800Instance;

        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hwnd);

        public CyvizaDb800Wrapper()
        {
            db800Type = Type.GetTypeFromProgID("CyvizaDb800.clsDBAnpassen");
            db800Instance = Activator.CreateInstance(db800Type);
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~CyvizaDb800Wrapper()
        {
            FreeDb800Instance();
        }

        /// <summary>
        /// Same result rules as the static UpdateDbVersionRaw: true on OK, false on refusal or
        /// cancellation, and DatabaseUpdateException otherwise. The shared instance stays alive for
        /// later calls.
        /// </summary>
        public bool UpdateDbVersionRaw(string lisyDbPath, string dbPath, LisyProjectType projType, bool considerVersion, int lcid, bool nullToDefault,
            bool assumeSafeProject, bool showErrorMessages)
        {
            if (!System.IO.File.Exists(lisyDbPath))
            {
                throw new FileNotFoundException(string.Format(CyvizaDb800ToolsResource.FILE_MISSING, lisyDbPath));
            }

            // The positional order must match the parameters of UpdateDbFromPrototyp; the
            // unlabelled slots pass true, false and false.
            var updateOpts = new object[]
            {
                lisyDbPath,
                dbPath,
                considerVersion,
                (int)projType,
                lcid,
                true,
                nullToDefault,
                false,
                false,
                assumeSafeProject,
                showErrorMessages
            };

            // The poller must start before InvokeMember, which blocks until the component returns.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                var retVal = (int)db800Type.InvokeMember(
                    "UpdateDbFromPrototyp",
                    BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding,
                    null,
                    db800Instance,
                    updateOpts);

                if (retVal == CyvizaDb800ReturnCodes.USER_REFUSED_DB_UPDATE ||
                    retVal == CyvizaDb800ReturnCodes.USER_CANCELLED_UPDATE_OPERATION)
                {
                    return false;
                }

                if (retVal != CyvizaDb800ReturnCodes.OK)
                {
                    throw new DatabaseUpdateException(dbPath, retVal);
                }
            }
            finally
            {
                // Only the poller is stopped here; the COM instance lives on until Dispose.
                token.Cancel();
            }

            return true;
        }

        // Instance wrappers
        public bool UpdateDbVersion(string lisyName, string dbPath, LisyProjectType projType, bool considerVersion, int lcid, bool nullToDefault)
        {
            return UpdateDbVersionRaw(BuildLisyPath(lisyName), dbPath, projType, considerVersion, lcid, nullToDefault, false, true);
        }

        public bool UpdateDbVersion(string lisyName, string dbPath, LisyProjectType projType, bool nullToDefault)
        {
            // Defaults considerVersion to true and lcid to -1.
            return UpdateDbVersion(lisyName, dbPath, projType, true, -1, nullToDefault);
        }

        /// <summary>
        /// Runs Sewage, Water, River, then Luna against one file, stopping once a step returns
        /// false. Example: for Water|Luna where the Water update is refused, it returns false and
        /// Luna is not run.
        /// </summary>
        public bool UpdateProjectDb(string dbPath, LisyProjectType projType)
        {
            var retVal = true;

            if (HasProjectTypeFlag(projType, LisyProjectType.Sewage))
            {
                retVal &= UpdateDbVersion("Lisy.mdb", dbPath, LisyProjectType.Sewage, true);
            }

            if (HasProjectTypeFlag(projType, LisyProjectType.Water) && retVal)
            {
                retVal &= UpdateDbVersion("LisyWV.mdb", dbPath, LisyProjectType.Water, true);
            }

            if (HasProjectTypeFlag(projType, LisyProjectType.River) && retVal)
            {
                retVal &= UpdateDbVersion("Fluss.mdb", dbPath, LisyProjectType.River, true);
            }

            if (HasProjectTypeFlag(projType, LisyProjectType.Luna) && retVal)
            {
                retVal &= UpdateDbVersion("LisyLUNA.mdb", dbPath, LisyProjectType.Luna, true);
            }

            return retVal;
        }

        /// <summary>
        /// Always uses LisyRefL.mdb and the Sewage project type, whatever projType holds.
        /// </summary>
        public bool UpdateRefDb(string refDbPath, LisyProjectType projType)
        {
            return UpdateDbVersion("LisyRefL.mdb", refDbPath, LisyProjectType.Sewage, true);
        }

        /// <summary>
        /// Always uses LisyAdrL.mdb and the Sewage project type, whatever projType holds.
        /// </summary>
        public bool UpdateAdrDb(string adrDbPath, LisyProjectType projType)
        {
            return UpdateDbVersion("LisyAdrL.mdb", adrDbPath, LisyProjectType.Sewage, true);
        }

        /// <summary>
        /// Every selected file is updated through this wrapper's single COM instance. An exception
        /// from any file stops the files after it, and the boolean results are discarded.
        /// </summary>
        public void UpdateAllDatabases(string path, bool includeSubdirectories, LisyProjectType projType)
        {
            Func<string, bool> projDbFileFunc = fileName =>
            {
                // Any of Sewage, Water or Luna selects .rdb and .rdbs files; only a projType equal
                // to River selects .fdb and .fdbs files. Example: Sewage|Luna picks .rdb files but
                // not .fdb files.
                if (!HasProjectTypeFlag(projType, LisyProjectType.Sewage) &&
                    !HasProjectTypeFlag(projType, LisyProjectType.Water)  &&
                    !HasProjectTypeFlag(projType, LisyProjectType.Luna))
                {
                    return projType == LisyProjectType.River &&
                           (fileName.EndsWith(".fdb",  StringComparison.CurrentCultureIgnoreCase) ||
                            fileName.EndsWith(".fdbs", StringComparison.CurrentCultureIgnoreCase));
                }

                return fileName.EndsWith(".rdb",  StringComparison.CurrentCultureIgnoreCase) ||
                       fileName.EndsWith(".rdbs", StringComparison.CurrentCultureIgnoreCase);
            };

            Func<string, bool> refDbFileFunc = fileName =>
                (HasProjectTypeFlag(projType, LisyProjectType.Sewage) || HasProjectTypeFlag(projType, LisyProjectType.Water)) &&
                (fileName.EndsWith("Ref.mdb",  StringComparison.CurrentCultureIgnoreCase) ||
                 fileName.EndsWith("Ref.mdbs", StringComparison.CurrentCultureIgnoreCase));

            Func<string, bool> adrDbFileFunc = fileName =>
                (HasProjectTypeFlag(projType, LisyProjectType.Sewage) || HasProjectTypeFlag(projType, LisyProjectType.Water)) &&
                (fileName.EndsWith("Adr.mdb",  StringComparison.CurrentCultureIgnoreCase) ||
                 fileName.EndsWith("Adr.mdbs", StringComparison.CurrentCultureIgnoreCase));

            var searchOption = includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            foreach (var dbPath in Directory.EnumerateFiles(path, "*.*", searchOption).Where(projDbFileFunc))
            {
                UpdateProjectDb(dbPath, projType);
            }

            // Only the top directory is searched for Ref and Adr files. The three-letter extension
            // in the pattern also matches .mdbs, which the EndsWith filter keeps.
            foreach (var refDbPath in Directory.GetFiles(path, "*Ref.mdb").Where(refDbFileFunc))
            {
                UpdateRefDb(refDbPath, projType);
            }

            foreach (var adrDbPath in Directory.GetFiles(path, "*Adr.mdb").Where(adrDbFileFunc))
            {
                UpdateAdrDb(adrDbPath, projType);
            }
        }

        /// <summary>
        /// Unlike the static version, any exception from the call yields false, so a failure cannot
        /// be told apart from the component returning false.
        /// </summary>
        public bool CompactDatabase(string dbPath)
        {
            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is locked by the Compact operation.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                var opts = new object[] { dbPath };

                return (bool)db800Type.InvokeMember(
                    "CompactDb",
                    BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding,
                    null, db800Instance,
                    opts);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                token.Cancel();
            }
        }

        [Obsolete("Use CompactDatabase instead")]
        public bool CompactDatabaseProgress(string dbPath)
        {
            return CompactDatabase(dbPath);
        }

        /// <summary>
        /// Waits at most once: if the file is in use, it sleeps timeOut ms, checks again, and
        /// returns false if still in use. Example: with timeOut 500, a file released after 200 ms
        /// is compacted after the full 500 ms sleep.
        /// </summary>
        public bool CompactDatabaseProgress(string dbPath, int timeOut)
        {
            // Throws ArgumentOutOfRangeException for formats other than Access 2000 and SQLite 3,
            // before any wait.
            var databaseInUse = GetDatabaseInUseFunc(dbPath);

            if (databaseInUse(dbPath))
            {
                Thread.Sleep(timeOut);

                if (databaseInUse(dbPath))
                {
                    return false;
                }
            }

            return CompactDatabase(dbPath);
        }

        /// <summary>
        /// Exceptions from ApplyTableAndFieldComments are swallowed, so the caller cannot see that
        /// an update failed.
        /// </summary>
        public void UpdateDatabaseComments(string lisyName, string dbPath)
        {
            var lisyFilepath = System.IO.Path.Combine(System.IO.Path.Combine(Paths.ProgramBasePath, "system"), lisyName);

            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is locked by the UpdateComments operation.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                var opts = new object[] { lisyFilepath, dbPath, true };

                db800Type.InvokeMember(
                    "ApplyTableAndFieldComments",
                    BindingFlags.InvokeMethod,
                    null,
                    db800Instance,
                    opts);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                token.Cancel();
            }
        }

        /// <summary>
        /// Returns without any call when both the ref and adr paths are blank. Otherwise a nonzero
        /// code throws with the component's message and the code.
        /// </summary>
        public void UpdateLinkedTables(string lisyDbPath, string dbPath, string refDbPath, string adrDbPath)
        {
            if (string.IsNullOrWhiteSpace(refDbPath) && string.IsNullOrWhiteSpace(adrDbPath))
            {
                return;
            }

            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                // The fifth slot starts empty; the component's error text is read back from it
                // after the call, because InvokeMember copies by-reference results into the array.
                var opts = new object[] { lisyDbPath, dbPath, refDbPath, adrDbPath, "" };
                var errorCode = (int)db800Type.InvokeMember("CreateLinkedTablesFromDictionary", BindingFlags.InvokeMethod, null, db800Instance, opts);
                if (errorCode != CyvizaDb800ReturnCodes.OK)
                {
                    var errorMessage = (string)opts[4];
                    throw new Exception(string.Format(ExceptionResource.CREATE_LINKED_TABLES_ERROR_MESSAGE, errorMessage, errorCode));
                }
            }
            finally
            {
                token.Cancel();
            }
        }

        /// <summary>
        /// Every bit of flag must be set: Sewage|Water contains Water but does not contain
        /// Sewage|River.
        /// </summary>
        private bool HasProjectTypeFlag(LisyProjectType projectType, LisyProjectType flag)
        {
            return (projectType & flag) == flag;
        }

        private string BuildLisyPath(string lisyName)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(Paths.ProgramBasePath, "system"), lisyName);
        }

        private Func<string, bool> GetDatabaseInUseFunc(string dbPath)
        {
            var databaseFormat = DatabaseFormatTools.DetermineDatabaseFormat(dbPath);

            if (databaseFormat == DatabaseFormat.ACCESS2000)
            {
                return AccessDatabaseConnection.DatabaseInUse;
            }

            if (databaseFormat == DatabaseFormat.SQLITEV3)
            {
                return SQLiteDatabaseConnection.DatabaseInUse;
            }

            throw new ArgumentOutOfRangeException($"Unknown database format: {databaseFormat}");
        }

        /// <summary>
        /// A leading slash or backslash counts as a network path without any check; other paths are
        /// judged by the drive type of their root.
        /// </summary>
        private bool IsNetworkPath(string path)
        {
            if (!path.StartsWith("/") && !path.StartsWith("\\"))
            {
                var driveInfo = new DriveInfo(System.IO.Path.GetPathRoot(path));

                return driveInfo.DriveType == DriveType.Network;
            }

            return true;
        }

        /// <summary>
        /// Checks at 0, 150, … 4950 ms of accumulated sleep, at most 34 times, and focuses the
        /// first window found. Cancellation by the caller stops it at the next check.
        /// </summary>
        private void BringDb800ToForeground(CancellationToken token)
        {
            Task.Factory.StartNew(() =>
                {
                    const int maxTimeout = 5000;
                    int totalTimeout = 0;
                    const int checkInterval = 150;

                    do
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        var cyvizaDb800Process = GetCyvizaDb800Process();

                        // A zero handle means the process has no main window yet, so polling
                        // continues.
                        if (cyvizaDb800Process != null && cyvizaDb800Process.MainWindowHandle != IntPtr.Zero)
                        {
                            SetForegroundWindow(cyvizaDb800Process.MainWindowHandle);
                            return;
                        }

                        Thread.Sleep(checkInterval);
                        totalTimeout += checkInterval;

                    } while (totalTimeout < maxTimeout);
                },
                token);
        }

        /// <summary>
        /// Prefers a process named exactly CyvizaDb800; otherwise it asks the COM object for its
        /// process id and opens that process. Any failure, such as an id with no running process,
        /// returns null, and the poller tries again on its next pass.
        /// </summary>
        private Process GetCyvizaDb800Process()
        {
            try
            {
                var processes = Process.GetProcesses();

                foreach (var process in processes)
                {
                    if (process.ProcessName == "CyvizaDb800")
                    {
                        return process;
                    }
                }

                return Process.GetProcessById((int)db800Type.InvokeMember("GetProcessId", BindingFlags.InvokeMethod, null, db800Instance, null));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns at once when the instance is already released or is not a COM wrapper. Otherwise
        /// it drops every runtime reference and clears the field, so a second call does nothing.
        /// </summary>
        private void FreeDb800Instance()
        {
            if (db800Instance == null || !Marshal.IsComObject(db800Instance))
            {
                return;
            }

            Marshal.FinalReleaseComObject(db800Instance);
            db800Instance = null;
        }

        public void Dispose()
        {
            // Finalization is suppressed because Dispose performs the release itself.
            GC.SuppressFinalize(this);
            FreeDb800Instance();
        }
    }
}
