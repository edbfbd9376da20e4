/*
 * Abstract holder for the project settings that subclasses read from and write to a project
 * database, including the two dependent database paths and a project name split into two parts.
 */
using BaseLibrary.Database;
using System;

namespace BaseLibrary.ProjectClasses
{
    public abstract class ProjectSettings
    {
        public virtual string ReferenceDbPath { get; set; }
        public virtual string AddressDbPath { get; set; }

        /// <summary>
        /// Item1 = Projektname 1, / Item2 = Projekt Nr / Projektname 2
        /// </summary>
        public virtual Tuple<string, string> ProjectName { get; set; }

        public virtual bool PrintProjectFileName { get; set; }

        protected ProjectSettings()
        {
            // The default is true until ReadSettings sets it.
            this.PrintProjectFileName = true;
        }

        public abstract void ReadSettings(DatabaseConnection db);
        public abstract void WriteSettings(DatabaseConnection db);

        /// <summary>
        /// A lone "\n" gives two empty parts, matching what the writers store for an empty name.
        /// Text with a newline is split at it, for example "Bridge\nNo 12" gives ("Bridge", "No
        /// 12"), and text after a second newline is dropped. Text of more than 50 characters
        /// without a newline is cut after 50, so a 60-character name gives 50 and 10. A null
        /// argument throws at IndexOf.
        /// </summary>
        protected Tuple<string, string> ParseProjectName(string rawProjectName)
        {
            if (rawProjectName == "\n") return new Tuple<string, string>("", "");

            if (rawProjectName.IndexOf('\n') != -1)
            {
                string[] split = rawProjectName.Split('\n');
                return new Tuple<string, string>(split[0].Trim(), split[1].Trim());
            }
            if (rawProjectName.Length > 50)
            {
                return new Tuple<string, string>(rawProjectName.Substring(0, 50), rawProjectName.Substring(50));
            }

            return new Tuple<string, string>(rawProjectName, "");
        }
    }
}
