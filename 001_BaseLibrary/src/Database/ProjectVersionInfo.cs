/*
 * Holds the fields of one version record as plain settable properties with no logic, so a reader
 * fills an instance and callers only read its values.
 */
using System;

using BaseLibrary.GlobalEnums;

namespace BaseLibrary.Database
{
    /// <summary>
    /// One row of tab_Version, as RdbTools.GetProjectVersionInfo reads it.
    /// </summary>
    public class ProjectVersionInfo
    {
        public float Version { get; set; }
        public int LCID { get; set; }
        public LisyProjectType ProjectType { get; set; }
        public string LisyPath { get; set; }
        public string ComputerName { get; set; }
        public string UserName { get; set; }
        public DateTime Date { get; set; }
    }
}
