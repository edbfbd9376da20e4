/*
 * Loads assemblies from one directory and answers the app domain's AssemblyResolve requests from
 * it while the object is alive. Each file is read into memory and loaded from bytes, then cached
 * by full path, so repeated requests return the same Assembly. Resource assemblies are looked up
 * in a culture subfolder; all others as .exe and then .dll. The resolve handler is attached in the
 * constructor and detached only by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BaseLibrary.Reflection
{
    /// <summary>
    ///     Alternative to AppDomain: Creates a context for loading .NET-assemblies.
    ///     Straight forward implementation of IDisposable-Pattern to ensure deterministic destructions of resolve handler.
    /// </summary>
    public class AssemblyLoadContext : IDisposable
    {
        /// <summary>
        /// Root folder searched for every file-name and resolve request.
        /// </summary>
        private readonly string assemblyDirectory;

        /// <summary>
        /// Each file is loaded once; a later request for it gets the same assembly.
        /// </summary>
        private readonly Dictionary<string, Assembly> loadedAssemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        public AssemblyLoadContext(string assemblyDir)
        {
            // A missing or blank directory fails here, so later lookups can assume it exists.
            if (string.IsNullOrWhiteSpace(assemblyDir) || !Directory.Exists(assemblyDir))
            {
                throw new ArgumentException(string.Format("Invalid value for {0}: {1}", "assemblyDir", assemblyDir));
            }

            this.assemblyDirectory = assemblyDir;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// The name is combined with the directory; a missing file returns null instead of
        /// throwing.
        /// </summary>
        public Assembly LoadAssembly(string assemblyFileName)
        {
            string assemblyPath = Path.Combine(assemblyDirectory, assemblyFileName);

            if (File.Exists(assemblyPath))
            {
                return LoadAssemblyFromPath(assemblyPath);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The lock guards the cache because resolve events can be raised on several threads.
        /// Loading from a byte array means the load itself keeps no handle on the file. A failed
        /// load returns null and is not cached, so it is tried again next time.
        /// </summary>
        private Assembly LoadAssemblyFromPath(string assemblyFilePath)
        {
            lock (loadedAssemblies)
            {
                Assembly assembly;
                if (loadedAssemblies.TryGetValue(assemblyFilePath, out assembly))
                {
                    return assembly;
                }
                try
                {
                    byte[] assemblyBytes = File.ReadAllBytes(assemblyFilePath);
                    return loadedAssemblies[assemblyFilePath] = Assembly.Load(assemblyBytes);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyFullName = args.Name;
            try
            {
                string assemblyName = NameFromFullName(assemblyFullName);
                if (string.IsNullOrWhiteSpace(assemblyName))
                {
                    return null;
                }

                if (IsResourceAssemblyName(assemblyName))
                {
                    string assemblyCulture = CultureFromFullName(assemblyFullName);
                    // A neutral culture yields an empty string here, so neutral resource requests
                    // are never answered from this directory.
                    if (string.IsNullOrWhiteSpace(assemblyCulture))
                    {
                        return null;
                    }

                    string assemblyFileName = assemblyName + ".dll";
                    string assemblyPath = Path.Combine(assemblyDirectory, assemblyCulture, assemblyFileName);
                    if (File.Exists(assemblyPath))
                    {
                        return LoadAssemblyFromPath(assemblyPath);
                    }
                }
                else
                {
                    #region .exe vor .dll

                    // Das .net kann zusätzlich zu den .dll's auch .exe's laden. Zuerst wird nach der .exe-Datei gesucht,
                    // danach nach der genau gleichlautenden .dll-Datei.
                    string[] assemblyExtensions = new string[] { ".exe", ".dll" };
                    foreach (string extension in assemblyExtensions)
                    {
                        string assemblyFilename = assemblyName + extension;
                        string assemblyPath = Path.Combine(assemblyDirectory, assemblyFilename);

                        if (File.Exists(assemblyPath))
                        {
                            // A failed .exe load falls through to the .dll of the same name.
                            Assembly assembly = LoadAssemblyFromPath(assemblyPath);
                            if (assembly != null)
                            {
                                return assembly;
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private string NameFromFullName(string fullName)
        {
            // Everything before the first comma is the simple name; without a comma the whole
            // name is.
            int seperator = fullName.IndexOf(',');
            if (seperator != -1)
            {
                return fullName.Substring(0, seperator);
            }
            else
            {
                return fullName;
            }
        }

        /// <summary>
        /// Returns the text after "Culture=" up to the last following comma, an empty string for
        /// "neutral", and null when the name has no culture part.
        /// </summary>
        private string CultureFromFullName(string fullName)
        {
            Match cultureMatcher = Regex.Match(fullName, "Culture=(.+),", RegexOptions.IgnoreCase);
            if (cultureMatcher.Success)
            {
                string culture = cultureMatcher.Groups[1].Value;
                if (culture.Equals("neutral", StringComparison.CurrentCultureIgnoreCase))
                {
                    return "";
                }
                else
                {
                    return culture;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Satellite resource assemblies are recognized only by the ".resources" suffix on the
        /// simple name.
        /// </summary>
        private bool IsResourceAssemblyName(string name)
        {
            return name.EndsWith(".resources", StringComparison.CurrentCultureIgnoreCase);
        }

        // Implementation of IDisposable-Pattern:
        public void Dispose()
        {
            // Detaching the handler stops answering resolve requests; assemblies already loaded
            // stay loaded.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }
    }
}
