/*
 * Keeps one process-wide registry of .NET ResourceManager objects, each opened from a resource
 * base name and an assembly and reached through a string alias. OpenResource must run before any
 * lookup, and the first manager it creates becomes the default that the one-argument GetString
 * uses. The static methods only forward to the single lazily created instance, so both call styles
 * share the same alias table and default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;

namespace BaseLibrary.Resources
{
    public sealed class GlobalResourceManager
    {
        private class Nested
        {
            /// <summary>
            /// The empty static constructor keeps the runtime from initializing Instance early, so
            /// the singleton is built on the first GetInstance call.
            /// </summary>
            static Nested()
            {

            }

            internal static readonly GlobalResourceManager Instance = new GlobalResourceManager();
        }

        private ResourceManager defaultResourceManager;
        /// <summary>
        /// Records which base name and assembly pairs are already open; tuples compare by value, so
        /// the same pair given twice is recognized.
        /// </summary>
        private HashSet<Tuple<string, Assembly>> resourceSet;
        private Dictionary<string, ResourceManager> aliasDict;

        #region Constructors

        private GlobalResourceManager()
        {
            resourceSet = new HashSet<Tuple<string, Assembly>>();
            aliasDict = new Dictionary<string, ResourceManager>();
        }

        #endregion Constructors

        #region Methods

        #region Public

        //! ### Open
        public void OpenResource(string resourcePath, string resourceAlias, Assembly assembly)
        {
            // The alias check runs before the pair check, so reusing an alias throws even when
            // path and assembly are also the same.
            if (aliasDict.ContainsKey(resourceAlias))
            {
                throw new Exception("Alias already in use");
            }

            Tuple<string, Assembly> tuple = Tuple.Create(resourcePath, assembly);

            // A pair already open under another alias is skipped entirely, so the new alias is not
            // registered and later lookups by it return null.
            if (!resourceSet.Contains(tuple))
            {
                ResourceManager resourceManager = new ResourceManager(resourcePath, assembly);
                
                resourceSet.Add(tuple);
                aliasDict.Add(resourceAlias, resourceManager);

                // Only the first opened resource becomes the default; later ones never replace it.
                if (null == defaultResourceManager)
                {
                    defaultResourceManager = resourceManager;
                }
            }
        }

        /// <summary>
        /// Resource-Pfad = Alias
        /// </summary>
        public void OpenResource(string resourcePath, Assembly assembly)
        {
            this.OpenResource(resourcePath, resourcePath, assembly);
        }

        /// <summary>
        /// Gibt den Default-Resourcemanger zurück
        /// </summary>
        public ResourceManager GetDefaultResourceManager_()
        {
            return defaultResourceManager;
        }

        /// <summary>
        /// Gibt den durch Alias bestimmten Resource Manager zurück.
        /// </summary>
        public ResourceManager GetResourceManager_(string resourceManagerAlias)
        {
            // An unknown alias gives null rather than an exception, and the alias overload of
            // GetString_ passes that on as null.
            if (!aliasDict.ContainsKey(resourceManagerAlias))
            {
                return null;
            }

            return aliasDict[resourceManagerAlias];
        }

        /// <summary>
        /// Such string im Default-Resourcemanager
        /// </summary>
        public string GetString_(string resourceName)
        {
            // Requires that OpenResource has run at least once, since the default stays null until
            // then.
            return defaultResourceManager.GetString(resourceName);
        }

        public string GetString_(string resourceManagerAlias, string resourceName)
        {
            ResourceManager resourceManager = GetResourceManager_(resourceManagerAlias);

            if (null == resourceManager)
            {
                return null;
            }

            return resourceManager.GetString(resourceName);
        }

        #endregion Public

        #region Static

        public static GlobalResourceManager GetInstance()
        {
            return Nested.Instance;
        }

        public static ResourceManager GetDefaultResourceManager() 
        {
            return GetInstance().GetDefaultResourceManager_();
        }

        public static ResourceManager GetResourceManager(string resourceManagerAlias)
        {
            return GetInstance().GetResourceManager_(resourceManagerAlias);
        }

        public static string GetString(string resourceName)
        {
            return GetInstance().GetString_(resourceName);
        }

        public static string GetString(string resourceManagerAlias, string resourceName)
        {
            return GetInstance().GetString_(resourceManagerAlias, resourceName);
        }

        #endregion Static

        #endregion Methods
    }
}
