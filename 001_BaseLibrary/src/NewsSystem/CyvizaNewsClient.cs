using BaseLibrary.Misc;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BaseLibrary.NewsSystem
{
    /// <summary>
    /// Wraps the COM object registered as "Cyviza.News.Client", called late-bound through
    /// dynamic. Dispose releases it; the finalizer is only the fallback.
    /// </summary>
    public class CyvizaNewsClient : IDisposable
    {
        private dynamic newsClientInstance;

        public CyvizaNewsClient()
        {
            Type comType = Type.GetTypeFromProgID("Cyviza.News.Client");
            // Type.GetTypeFromProgID returns null when the ProgID is not registered, and
            // Activator.CreateInstance then throws, so construction fails on machines without the
            // client.
            newsClientInstance = Activator.CreateInstance(comType);
        }

        ~CyvizaNewsClient()
        {
            // The finalizer runs on the finalizer thread and still releases the COM instance if
            // Dispose was never called.
            CleanUpUnmanagedResources();
        }

        /// <summary>
        /// Is used to check if there are messages that can be read since the last time the NewsClient has checked the server-db.
        /// Will return false if any error occurs.
        /// </summary>
        /// <returns>True if unread messages are available, False if no unread messages available or an error occured.</returns>
        public bool AreUnreadNewsAvailable()
        {
            try
            {
                // The && short-circuits, so the COM call is skipped entirely when notifications
                // are switched off. A -1 error result from the count also yields false, because
                // only values above 0 count.
                return AreNewsNotificationsEnabled() && GetUnreadNewsAvailableSinceLastClientRun() > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Is used to check if there are messages that are published after "publishedAfter" and can be read by the current user.
        /// Will return false if any error occurs.
        /// </summary>
        /// <param name="publishedAfter">The time for which to check for unread messages.</param>
        /// <returns>True if unread messages are available, False if no unread messages available or an error occured.</returns>
        public bool AreUnreadNewsAvailable(DateTime publishedAfter)
        {
            try
            {
                // Same rule as the overload above: a -1 error count from
                // GetUnreadNewsAvailableSince is not above 0 and so reads as "no news".
                return AreNewsNotificationsEnabled() && GetUnreadNewsAvailableSince(publishedAfter) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines the amount of messages Since the last time the NewsClient has checked the server-db.
        /// </summary>
        /// <returns>Amount of unread messages. Will be 0 if no unread message are available and -1 if any error occurs.</returns>
        public int GetUnreadNewsAvailableSinceLastClientRun()
        {
            try
            {
                // Late-bound call: a missing member or COM failure surfaces as an exception, which
                // is mapped to -1.
                return newsClientInstance.GetUnreadNewsAvailableSinceLastClientRun();
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Determines the amount of messages that are published after "publishedAfter" and can be read by the current user.
        /// </summary>
        /// <param name="publishedAfter">The time for which to check for unread messages.</param>
        /// <returns>Amount of unread messages. Will be 0 if no unread message are available and -1 if any error occurs.</returns>
        public int GetUnreadNewsAvailableSince(DateTime publishedAfter)
        {
            try
            {
                return newsClientInstance.GetUnreadNewsAvailableSince(publishedAfter);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Shows the NewsClient as an application (not only as an SystemTrayIcon).
        /// </summary>
        public void ShowNewsClientApp()
        {
            try
            {
                newsClientInstance.ShowNewsClientApp();
            }
            catch { }
        }

        /// <summary>
        /// Reads the 32-bit view of HKCU so 32- and 64-bit processes see the same value. A missing
        /// key counts as disabled. A missing value defaults to 2 (Auto), which counts as enabled.
        /// </summary>
        internal static bool AreNewsNotificationsEnabled()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                using (RegistryKey cyvizaKey = key.OpenSubKey(@"SOFTWARE\Cyviza", false))
                {
                    if (cyvizaKey is null)
                    {
                        return false;
                    }
                    // 0 = deaktiviert, 1 = aktiviert, 2 = Auto (Default)
                    return SafeCast.ToInt(cyvizaKey.GetValue("NewsNotification", 2)) != 0;
                }
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the key is missing or the stored text cannot be parsed,
        /// since TryParse resets its out value to MinValue on failure.
        /// </summary>
        internal static DateTime GetLastNewsRead()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                using (RegistryKey cyvizaKey = key.OpenSubKey(@"SOFTWARE\Cyviza", false))
                {
                    if (cyvizaKey is null)
                    {
                        return DateTime.MinValue;
                    }

                    string dt = SafeCast.ToString(cyvizaKey.GetValue("LastNewsRead"));
                    DateTime lastNewsRead = DateTime.MinValue;
                    DateTime.TryParse(dt, out lastNewsRead);

                    return lastNewsRead;
                }
            }
        }

        /// <summary>
        /// Writes only if the key already exists; it never creates it. The "s" format gives a
        /// sortable ISO 8601 text such as 2020-01-31T14:05:00 that GetLastNewsRead can parse again.
        /// </summary>
        internal static void SetLastNewsRead(DateTime dt)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                using (RegistryKey cyvizaKey = key.OpenSubKey(@"SOFTWARE\Cyviza", true))
                {
                    if (cyvizaKey is null)
                    {
                        return;
                    }

                    cyvizaKey.SetValue("LastNewsRead", dt.ToString("s"));
                }
            }
        }

        internal static void ShowTrayNotificationIcon()
        {
            try
            {
                // Any failure to start the tray app is ignored, including a missing base component
                // registry key.
                StartNewsClientApp("-Tray");
            }
            catch { }
        }

        /// <summary>
        /// The caller argument always comes first, followed by any extra arguments joined with
        /// spaces. Returns null when the exe is not installed. Raising events is enabled so callers
        /// can subscribe to Exited.
        /// </summary>
        internal static Process StartNewsClientApp(params string[] newsClientArguments)
        {
            List<string> arguments = new List<string>()
            {
                GetCallerArgument()
            };

            if (newsClientArguments != null)
            {
                arguments.AddRange(newsClientArguments);
            }

            string newsClientAppExePath = GetNewsClientAppExePath();

            if (File.Exists(newsClientAppExePath))
            {
                Process newsClientProcess = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        FileName = newsClientAppExePath,
                        Arguments = string.Join(" ", arguments),
                    },
                    EnableRaisingEvents = true,
                };
                newsClientProcess.Start();

                return newsClientProcess;
            }

            return null;
        }

        static string GetNewsClientAppExePath()
        {
            return Path.Combine(Paths.BaseComponentPath, @"NewsClient\Cyviza.News.Client.exe");
        }

        /// <summary>
        /// Falls back to the process name when no ProgramName has been set. The name is quoted so
        /// names with spaces stay one argument.
        /// </summary>
        private static string GetCallerArgument()
        {
            string callerName = !string.IsNullOrWhiteSpace(ProgramInformation.ProgramName)
                                ? ProgramInformation.ProgramName
                                : Process.GetCurrentProcess().ProcessName;
            return $"-Caller=\"{callerName}\"";
        }

        public void Dispose()
        {
            // Suppressing finalization first stops the finalizer from repeating the release;
            // CleanUpUnmanagedResources is also idempotent through its null check.
            GC.SuppressFinalize(this);
            CleanUpUnmanagedResources();
        }

        private void CleanUpUnmanagedResources()
        {
            // Don't try to release an already released instance
            if (newsClientInstance == null)
            {
                return;
            }

            if (Marshal.IsComObject(newsClientInstance))
            {
                // FinalReleaseComObject drops every runtime callable wrapper reference at once, so
                // no other holder of this wrapper may use it afterwards.
                Marshal.FinalReleaseComObject(newsClientInstance);
            }

            // Drop the reference to the released instance
            newsClientInstance = null;
        }
    }
}
