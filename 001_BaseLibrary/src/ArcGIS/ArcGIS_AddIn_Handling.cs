/*
 * Installs an add-in package by copying it into a per-company, per-program folder below the
 * default add-in directory, and checks for or removes that copy. The constructor validates the
 * extension and the names. Every other member derives its path from the stored file name and the
 * two name segments.
 */
using System;
using System.IO;

namespace BaseLibrary.ArcGIS
{
	public class ArcGISProAddIn
	{
		private readonly string addInSourcePath;
		private readonly string addInName;
		private readonly string companyName;
		private readonly string programName;

		protected ArcGISProAddIn(string addInPath, string company, string program)
		{
			if (!Path.GetExtension(addInPath).Equals(".esriAddinX", StringComparison.CurrentCultureIgnoreCase)) {
				throw new ArgumentException("The given path does not seem to be a ArcGIS Pro Add-In (file extension is not .esriAddinX)", "addInPath");
			}

			// Both names become path segments in GetAddInTargetDirectory, so blank values are
			// rejected here.
			if (string.IsNullOrWhiteSpace(company) || string.IsNullOrWhiteSpace(program)) {
				throw new ArgumentException("Provide non-empty strings for 'company' and 'program'");
			}

			addInSourcePath = addInPath;
			addInName = Path.GetFileName(addInSourcePath);

			companyName = company;
			programName = program;
		}

		public bool IsRegistered()
		{
			return File.Exists(GetAddInTargetPath());
		}

		public void Register(bool overwrite)
		{
			Directory.CreateDirectory(GetAddInTargetDirectory());
			File.Copy(addInSourcePath, GetAddInTargetPath(), overwrite);
		}

		public void Unregister()
		{
			File.Delete(GetAddInTargetPath());
		}

		private string GetAddInTargetPath()
		{
			return Path.Combine(GetAddInTargetDirectory(), addInName);
		}

		private string GetAddInTargetDirectory()
		{
			// Gives <default add-in directory>\<company>\<program>; GetAddInTargetPath appends the
			// package's file name.
			return Path.Combine(new ArcGISPro().GetDefaultAddInDirectory(), companyName, programName);
		}
	}

	public class FlussArcGISProAddIn : ArcGISProAddIn
	{
		/// <summary>
		/// Fixes the company and program segments to two constant strings, so only the package path
		/// varies.
		/// </summary>
		public FlussArcGISProAddIn(string addInPath): base(addInPath, "Cyviza", "Fluss")
		{}
	}
}
