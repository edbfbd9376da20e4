/*
 * Packs a project database into a zip archive, by default together with its reference database,
 * its address database and a drawing file named like the project with a .dwg extension. The
 * dependency paths are read from the project's tabParaProjekt table, through a ProjectManager
 * chosen by the file's format, and only when one of them is wanted.
 */
using System.Collections.Generic;
using System.IO;

using BaseLibrary.IO;

namespace BaseLibrary.ProjectClasses
{
	public class ProjectZipper
	{
		public bool IncludeReferenceDatabase { get; set; }
		public bool IncludeAddressDatabase { get; set; }
		public bool IncludeDWG { get; set; }

		public ProjectZipper()
		{
			IncludeAddressDatabase = IncludeDWG = IncludeReferenceDatabase = true;
		}
		
		/// <summary>
		/// Writes the archive next to the project, e.g. C:\p\net.db becomes C:\p\net.zip, and
		/// returns that path.
		/// </summary>
		public string Zip(string projectDbPath)
		{
			string defaultZipFileName = GetDefaultZipFileName(projectDbPath);
			Zip(projectDbPath, defaultZipFileName);

			return defaultZipFileName;
		}

		public void Zip(string projectDbPath, string targetZipPath)
		{
			string refDbPath = null,
					adrDbPath = null;
			if (IncludeReferenceDatabase || IncludeAddressDatabase)
			{
				ProjectManager projectManager = ProjectManagerFactory.Create(projectDbPath);
				projectManager.GetRefAdrDb(projectDbPath, out refDbPath, out adrDbPath);
			}
			

			List<string> filesToZip = new List<string>();
			filesToZip.Add(projectDbPath);
			if (IncludeReferenceDatabase)
				filesToZip.Add(refDbPath);
			if (IncludeAddressDatabase)
				filesToZip.Add(adrDbPath);
			if (IncludeDWG)
				filesToZip.Add(Path.ChangeExtension(projectDbPath, ".dwg"));

			BaseLibrary.IO.ZipUtils zipUtils = new IO.ZipUtils();
			zipUtils.ZipFiles(filesToZip, targetZipPath);
		}

		private string GetDefaultZipFileName(string projectDbPath)
		{
			return Path.ChangeExtension(projectDbPath, ".zip");
		}
	}
}
