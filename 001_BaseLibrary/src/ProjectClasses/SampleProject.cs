using System;
using System.IO;

using BaseLibrary.IO;
using BaseLibrary.Misc;

namespace BaseLibrary.ProjectClasses
{
	public static class SampleProject
	{
		/// <summary>
		/// Copies the installed "Beispiel" folder to
		/// Documents\Cyviza\&lt;programName&gt;\Beispiel and returns that path; it throws if the
		/// program is not installed.
		/// </summary>
		public static string CreateUserSampleProjectDirectory(string programName)
		{
			CyvizaProgramInfo programInfo = new CyvizaProgramInfo(programName);
			if (!programInfo.IsInstalled())
				throw new Exception(string.Format(ProjectClassesResource.PROGRAM_NOT_INSTALLED_ERROR, programName));

			string sourceDirectory = Path.Combine(programInfo.GetInstallationDirectory(), "Beispiel");
			string userSampleProjectDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Cyviza", programName, "Beispiel");

			DirectoryTools.CopyDirectoryRecursive(sourceDirectory, userSampleProjectDir);

			return userSampleProjectDir;
		}
	}
}
