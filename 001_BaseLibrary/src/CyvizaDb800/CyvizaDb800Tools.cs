/*
 * Drives the COM component registered as CyvizaDb800.clsDBAnpassen through late-bound InvokeMember
 * calls to UpdateDbFromPrototyp, CompactDb, ApplyTableAndFieldComments and
 * CreateLinkedTablesFromDictionary. Every method that calls the component creates its own instance
 * and starts a background poller that brings the tool's window to the front. It then makes one
 * blocking call, and a finally block cancels the poller and releases the instance. Prototype files
 * are looked up by name in the system folder under Paths.ProgramBasePath. UpdateAllDatabases
 * selects files by extension and project flags and routes them through UpdateProjectDb,
 * UpdateRefDb and UpdateAdrDb, all of which end in UpdateDbVersionRaw.
 */
using BaseLibrary.Database;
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

namespace BaseLibrary.CyvizaDb800
{
    public static class CyvizaDb800Tools
    {
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hwnd);
        
        /// <summary>
        /// Returns true when the component reports OK and false when it reports that the user
        /// refused or cancelled. Any other value throws DatabaseUpdateException carrying the code.
        /// Example: a return of 27004 gives false, while a return of 5 throws with ErrorCode 5.
        /// </summary>
        public static bool UpdateDbVersionRaw(string lisyDbPath, string dbPath, LisyProjectType projType, bool considerVersion, int lcid, bool nullToDefault,
            bool assumeSafeProject, bool showErrorMessages)
        {
            // Checked before the COM instance and poller exist, so a missing prototype file leaves
            // nothing to clean up.
            if (!System.IO.File.Exists(lisyDbPath))
            {
                throw new FileNotFoundException(string.Format(CyvizaDb800ToolsResource.FILE_MISSING, lisyDbPath));
            }

            // Positional arguments for UpdateDbFromPrototyp; their order and count must match its
            // parameter list, and the three unlabelled slots always pass true, false and false.
            var updateOpts = new object[]
            {
                lisyDbPath,
                dbPath,
                considerVersion,    // considerVersion
                (int)projType,      // LisyProjectType
                lcid,               // LocalID
                true,
                nullToDefault,      // nullToDefault
                false,
                false,
                assumeSafeProject,  // assumeSafeProject
                showErrorMessages   // showErrorMessages
            };

            // If the ProgID is not registered, GetTypeFromProgID returns null and CreateInstance
            // throws; this happens before the try, so there is nothing to release.
            var type = Type.GetTypeFromProgID("CyvizaDb800.clsDBAnpassen");
            var db800 = Activator.CreateInstance(type);

            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is completing the update operation.
            var token = new CancellationTokenSource();
            // Started before the call because InvokeMember blocks this thread until the component
            // finishes; the poller runs as a separate task.
            BringDb800ToForeground(token.Token);

            try
            {
                // OptionalParamBinding lets the component supply defaults for any parameters after
                // the eleven passed. The result is unboxed as int, so a non-integer return throws
                // InvalidCastException.
                var retVal = (int)type.InvokeMember(
                    "UpdateDbFromPrototyp",
                    BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding,
                    null,
                    db800,
                    updateOpts);

                // A refusal or cancellation is not treated as an error: returning false lets
                // UpdateProjectDb skip its remaining steps.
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
                // Runs on every exit path, including the early false return and thrown exceptions,
                // so the poller stops and the COM reference is released.
                token.Cancel();
                FreeDb800Instance(db800);
            }

            return true;
        }

        public static bool UpdateDbVersion(string lisyName, string dbPath, LisyProjectType projType, bool considerVersion, int lcid, bool nullToDefault)
        {
            return UpdateDbVersionRaw(BuildLisyPath(lisyName), dbPath, projType, considerVersion, lcid, nullToDefault, false, true);
        }

        public static bool UpdateDbVersion(string lisyName, string dbPath, LisyProjectType projType, bool nullToDefault)
        {
            return UpdateDbVersion(lisyName, dbPath, projType, true, -1, nullToDefault);
        }

        /// <summary>
        /// Applies one prototype per set flag to the same file, in the order Sewage, Water, River,
        /// Luna, and stops at the first false. Example: for Sewage|River where the user refuses the
        /// Sewage update, it returns false and never runs the River update. A thrown
        /// DatabaseUpdateException ends it the same way but propagates.
        /// </summary>
        public static bool UpdateProjectDb(string dbPath, LisyProjectType projType)
        {
            var retVal = true;

            if (HasProjectTypeFlag(projType, LisyProjectType.Sewage))
            {
                retVal &= UpdateDbVersion("Lisy.mdb", dbPath, LisyProjectType.Sewage, true);
            }

            // The retVal test is what skips this step after an earlier false; the &= alone would
            // still run the update.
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

        [Obsolete("Use UpdateRefDb(string refDbPath) instead")]
        public static bool UpdateRefDb(string refDbPath, LisyProjectType projType)
        {
            return UpdateDbVersion("LisyRefL.mdb", refDbPath, LisyProjectType.Sewage, true);
        }

        public static bool UpdateRefDb(string refDbPath)
        {
            return UpdateDbVersion("LisyRefL.mdb", refDbPath, LisyProjectType.Sewage, true);
        }

        [Obsolete("Use UpdateAdrDb(string adrDbPath) instead")]
        public static bool UpdateAdrDb(string adrDbPath, LisyProjectType projType)
        {
            return UpdateDbVersion("LisyAdrL.mdb", adrDbPath, LisyProjectType.Sewage, true);
        }

        public static bool UpdateAdrDb(string adrDbPath)
        {
            return UpdateDbVersion("LisyAdrL.mdb", adrDbPath, LisyProjectType.Sewage, true);
        }

        /// <summary>
        /// Runs three passes over path: project files, then Ref files, then Adr files. The result
        /// of each update is discarded, and an exception from any update ends the run, leaving
        /// later files unprocessed.
        /// </summary>
        public static void UpdateAllDatabases(string path, bool includeSubdirectories, LisyProjectType projType)
        {
            // When projType has Sewage, Water or Luna, .rdb and .rdbs files are taken; otherwise
            // only .fdb and .fdbs files are taken, and only if projType is exactly River. Example:
            // River|Sewage selects .rdb files, and UpdateProjectDb then applies both the Sewage
            // and the River prototypes to each one.
            Func<string, bool> projDbFileFunc = fileName =>
            {
                if (!HasProjectTypeFlag(projType, LisyProjectType.Sewage) &&
                    !HasProjectTypeFlag(projType, LisyProjectType.Water) &&
                    !HasProjectTypeFlag(projType, LisyProjectType.Luna))
                {
                    // Exact equality, so River plus any flag other than Sewage, Water or Luna
                    // selects nothing here, as does a projType with no flags at all.
                    return projType == LisyProjectType.River &&
                           (fileName.EndsWith(".fdb", StringComparison.CurrentCultureIgnoreCase) ||
                            fileName.EndsWith(".fdbs", StringComparison.CurrentCultureIgnoreCase));
                }

                return fileName.EndsWith(".rdb", StringComparison.CurrentCultureIgnoreCase) ||
                       fileName.EndsWith(".rdbs", StringComparison.CurrentCultureIgnoreCase);
            };

            // Ref and Adr databases are updated only when projType includes Sewage or Water;
            // River-only and Luna-only runs skip them.
            Func<string, bool> refDbFileFunc = fileName =>
                (HasProjectTypeFlag(projType, LisyProjectType.Sewage) || HasProjectTypeFlag(projType, LisyProjectType.Water)) &&
                (fileName.EndsWith("Ref.mdb", StringComparison.CurrentCultureIgnoreCase) ||
                 fileName.EndsWith("Ref.mdbs", StringComparison.CurrentCultureIgnoreCase));

            Func<string, bool> adrDbFileFunc = fileName =>
                (HasProjectTypeFlag(projType, LisyProjectType.Sewage) || HasProjectTypeFlag(projType, LisyProjectType.Water)) &&
                (fileName.EndsWith("Adr.mdb", StringComparison.CurrentCultureIgnoreCase) ||
                 fileName.EndsWith("Adr.mdbs", StringComparison.CurrentCultureIgnoreCase));

            var searchOption = includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            foreach (var dbPath in Directory.EnumerateFiles(path, "*.*", searchOption).Where(projDbFileFunc))
            {
                UpdateProjectDb(dbPath, projType);
            }

            // GetFiles without a search option reads only the top directory, whatever
            // includeSubdirectories says. With a three-letter extension the pattern also matches
            // longer ones such as .mdbs, and the filter then keeps those files.
            foreach (var refDbPath in Directory.GetFiles(path, "*Ref.mdb").Where(refDbFileFunc))
            {
                UpdateRefDb(refDbPath);
            }

            foreach (var adrDbPath in Directory.GetFiles(path, "*Adr.mdb").Where(adrDbFileFunc))
            {
                UpdateAdrDb(adrDbPath);
            }
        }

        /// <summary>
        /// Returns the component's CompactDb result as is; exceptions from creating the instance or
        /// from the call reach the caller.
        /// </summary>
        public static bool CompactDatabase(string dbPath)
        {
            var cyvizaDataType = Type.GetTypeFromProgID("CyvizaDb800.clsDBAnpassen");
            var db800 = Activator.CreateInstance(cyvizaDataType);

            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is locked by the Compact operation.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                var opts = new object[] { dbPath };
                return (bool)cyvizaDataType.InvokeMember("CompactDb", BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding, null, db800, opts);
            }
            finally
            {
                token.Cancel();
                FreeDb800Instance(db800);
            }
        }

        [Obsolete("Use CompactDatabase instead")]
        public static bool CompactDatabaseProgress(string dbPath)
        {
            return CompactDatabase(dbPath);
        }

        /// <summary>
        /// Waits at most once. If the database is in use, it sleeps timeOut milliseconds and
        /// returns false if the database is still in use. Example: with timeOut 3000, a file freed
        /// within three seconds is compacted after the sleep, and one still busy returns false.
        /// </summary>
        public static bool CompactDatabaseProgress(string dbPath, int timeOut)
        {
            // The format is detected first, so an unsupported format throws
            // ArgumentOutOfRangeException before any wait.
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
        /// Failures to create the instance propagate, because it is made before the try. Any
        /// exception from ApplyTableAndFieldComments itself is swallowed, so callers get no sign
        /// that the comments were not applied.
        /// </summary>
        public static void UpdateDatabaseComments(string lisyName, string dbPath)
        {
            var cyvizaDataType = Type.GetTypeFromProgID("CyvizaDb800.clsDBAnpassen");
            var db800 = Activator.CreateInstance(cyvizaDataType);

            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is locked by the UpdateComments operation.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                var lisyFilepath = System.IO.Path.Combine(System.IO.Path.Combine(Paths.ProgramBasePath, "system"), lisyName);
                var opts = new object[] { lisyFilepath, dbPath, true };
                cyvizaDataType.InvokeMember("ApplyTableAndFieldComments", BindingFlags.InvokeMethod, null, db800, opts);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                token.Cancel();
                FreeDb800Instance(db800);
            }
        }

        /// <summary>
        /// Calls CreateLinkedTablesFromDictionary with the four paths; a nonzero code becomes an
        /// exception that carries both the component's message and the code.
        /// </summary>
        public static void UpdateLinkedTables(string lisyDbPath, string dbPath, string refDbPath, string adrDbPath)
        {
            // With both paths blank, no COM instance or poller is created at all; if only one is
            // blank, it is passed through unchanged.
            if (string.IsNullOrWhiteSpace(refDbPath) && string.IsNullOrWhiteSpace(adrDbPath))
            {
                return;
            }

            var type = Type.GetTypeFromProgID("CyvizaDb800.clsDBAnpassen");
            var db800 = Activator.CreateInstance(type);

            // Use a cancellation token to bring the CyvizaDb800 process to front while
            // it is completing the update operation.
            var token = new CancellationTokenSource();
            BringDb800ToForeground(token.Token);

            try
            {
                // The last slot starts empty and receives the component's error text, because
                // InvokeMember copies by-reference results back into this array.
                var opts = new object[] { lisyDbPath, dbPath, refDbPath, adrDbPath, "" };
                var errorCode = (int)type.InvokeMember("CreateLinkedTablesFromDictionary", BindingFlags.InvokeMethod, null, db800, opts);

                if (errorCode != CyvizaDb800ReturnCodes.OK)
                {
                    var errorMessage = (string)opts[4];
                    throw new Exception(string.Format(ExceptionResource.CREATE_LINKED_TABLES_ERROR_MESSAGE, errorMessage, errorCode));
                }
            }
            finally
            {
                token.Cancel();
                FreeDb800Instance(db800);
            }
        }

        /// <summary>
        /// True only when every bit of flag is set. Example: Sewage|Water with flag Water gives
        /// true, but with flag Sewage|River it gives false.
        /// </summary>
        private static bool HasProjectTypeFlag(LisyProjectType projectType, LisyProjectType flag)
        {
            return (projectType & flag) == flag;
        }

        private static string BuildLisyPath(string lisyName)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(Paths.ProgramBasePath, "system"), lisyName);
        }

        private static Func<string, bool> GetDatabaseInUseFunc(string dbPath)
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

        private static bool IsNetworkPath(string path)
        {
            if (!path.StartsWith("/") && !path.StartsWith("\\"))
            {
                var driveInfo = new DriveInfo(System.IO.Path.GetPathRoot(path));
                return driveInfo.DriveType == DriveType.Network;
            }

            return true;
        }

        /// <summary>
        /// FinalReleaseComObject drops every reference the runtime wrapper holds, not just one;
        /// objects that are not COM wrappers are left alone.
        /// </summary>
        private static void FreeDb800Instance(object db800Instance)
        {
            if (Marshal.IsComObject(db800Instance))
            {
                Marshal.FinalReleaseComObject(db800Instance);
            }
        }
        
        /// <summary>
        /// Polls every 150 ms for the tool's window and focuses it once found. Checks happen after
        /// 0, 150, … 4950 ms of accumulated sleep, so there are at most 34 checks over about five
        /// seconds before it gives up.
        /// </summary>
        private static void BringDb800ToForeground(CancellationToken token)
        {
            // The task is not awaited, and because the token is passed here, a task cancelled
            // before it is scheduled never runs.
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
                    // A process with no window yet has a zero handle, so the loop keeps waiting
                    // instead of trying to focus nothing.
                    if (cyvizaDb800Process != null && cyvizaDb800Process.MainWindowHandle != IntPtr.Zero)
                    {
                        SetForegroundWindow(cyvizaDb800Process.MainWindowHandle);
                        return;
                    }
                    else
                    {
                        Thread.Sleep(checkInterval);
                        totalTimeout += checkInterval;
                    }
                }
                while (totalTimeout < maxTimeout);
            }, token);
        }

        /// <summary>
        /// Matches the tool by its exact name, or any process whose name starts with
        /// Cyviza.DbManagement.VersionSynchronizationGUI. The first match in enumeration order
        /// wins. With no match it returns null and the poller tries again.
        /// </summary>
        private static System.Diagnostics.Process GetCyvizaDb800Process()
        {
            var processes = Process.GetProcesses();
            foreach (var p in processes)
            {
                if (p.ProcessName == "CyvizaDb800")
                {
                    return p;
                }

                if (p.ProcessName.StartsWith("Cyviza.DbManagement.VersionSynchronizationGUI"))
                {
                    return p;
                }
            }

            return null;
        }
    }
}
