/*
 * Detects whether a project database has been written since a baseline, by comparing the file's
 * last write time with the one recorded at construction or the latest Reset call.
 */
using System;
using System.IO;

namespace BaseLibrary.ProjectClasses
{
    internal class ProjectEditWatcher
    {
        private readonly Project project;
        private DateTime lastWriteTimeProjectDb;

        public ProjectEditWatcher(Project project)
        {
            this.project = project;
            this.Reset();
        }

        public void Reset()
        {
            this.lastWriteTimeProjectDb = File.GetLastWriteTime(this.project.ProjectDb.Database);
        }

        public bool HasEdits()
        {
            DateTime dt = File.GetLastWriteTime(this.project.ProjectDb.Database);

            // Any difference counts as an edit, including an older timestamp from a restored file.
            return !this.lastWriteTimeProjectDb.Equals(dt);
        }
    }
}
