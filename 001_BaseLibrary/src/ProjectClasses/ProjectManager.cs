/*
 * Provides the shared front end for creating and opening projects that keep their data in a
 * project database, with optional reference and address databases. The public NewProject and
 * OpenProject overloads only fill in defaults and forward to abstract members that each storage
 * format implements, so callers pick a subclass (for example through ProjectManagerFactory) and do
 * not deal with the format. Three replaceable handler properties carry the interactive recovery: a
 * failed CyvizaDb800 update may offer to send the project, and a missing dependency database lets
 * the user choose or create one, whose path is then written back into the project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BaseLibrary.Database;
using BaseLibrary.Database.FormatConversion;
using BaseLibrary.Dialogs;
using BaseLibrary.Extensions;
using BaseLibrary.Hardlock;
using BaseLibrary.Misc;
using BaseLibrary.CyvizaDb800;
using BaseLibrary.Support;

namespace BaseLibrary.ProjectClasses
{
	public abstract class ProjectManager
	{
		/// <summary>
		/// Receives the project, reference and address database paths of a project whose
		/// CyvizaDb800 update threw; the reference and address paths may be null.
		/// </summary>
		protected delegate void CyvizaDb800UpdateFailedHandler(string projectDbPath, string refDbPath, string adrDbPath);
		/// <summary>
		/// Returns true only when a usable replacement was found; on success the ref argument holds
		/// the new database path, so the caller goes on with it instead of the stale one.
		/// </summary>
		protected delegate bool MissingDependencyDatabaseHandler(string projectDbPath, ref string missingDbPath);


		/// <summary>
		/// Settable so a subclass can swap or clear a handler; the SQLite open path checks each one
		/// for null and then simply rethrows or throws the missing-database exception, with no user
		/// interaction.
		/// </summary>
		protected CyvizaDb800UpdateFailedHandler CyvizaDb800UpdateOperationFailedHandler { get; set; }
		protected MissingDependencyDatabaseHandler MissingReferenceDatabaseHandler { get; set; }
		protected MissingDependencyDatabaseHandler MissingAddressDatabaseHandler { get; set; }


		/// <summary>
		/// Installs the interactive default handlers, so every subclass shows dialogs unless it
		/// overwrites these properties afterwards.
		/// </summary>
		protected ProjectManager()
		{
			this.CyvizaDb800UpdateOperationFailedHandler = DefaultCyvizaDb800UpdateFailedHandler;
			this.MissingReferenceDatabaseHandler = DefaultMissingReferenceDatabaseHandler;
			this.MissingAddressDatabaseHandler = DefaultMissingAdressDatabaseHandler;
		}
		
		/// <summary>
		/// Creates a project without dependency databases by passing empty names and templates; the
		/// SQLite implementation skips any dependency whose name or template is blank.
		/// </summary>
		public void NewProject(string projectDbName,
								string projectDbTemplate,
								GlobalEnums.LisyProjectType projType)
		{
			NewProject(projectDbName,
						projectDbTemplate,
						refDbName: "",
						refDbTemplate: "",
						adrDbName: "",
						adrDbTemplate: "",
						projType: projType);
		}

		public void NewProject(string projectDbName,
								string projectDbTemplate,
								string refDbName,
								string refDbTemplate,
								GlobalEnums.LisyProjectType projType)
		{
			NewProject(projectDbName: projectDbName,
						projectDbTemplate: projectDbTemplate,
						refDbName: refDbName,
						refDbTemplate: refDbTemplate,
						adrDbName: "",
						adrDbTemplate: "",
						projType: projType);
		}

		public abstract void NewProject(	string projectDbName,
											string projectDbTemplate,
											string refDbName,
											string refDbTemplate,
											string adrDbName,
											string adrDbTemplate,
											GlobalEnums.LisyProjectType projType);

		/// <summary>
		/// Derives the dependencies from the project type flags and passes runDb800 true: Sewage
		/// and Water together give reference and address database, exactly one of them gives only
		/// the reference database, anything else gives none.
		/// </summary>
		[Obsolete("Use the OpenProject(string projectName, GlobalEnums.LisyProjectType projType, DependencyDatabases dependencyDbs) overload instead")]
		public Project OpenProject<ProjectSettingsType>(string projectName, GlobalEnums.LisyProjectType projType) where ProjectSettingsType : ProjectSettings, new()
		{
			bool isSewage = (projType & GlobalEnums.LisyProjectType.Sewage) == GlobalEnums.LisyProjectType.Sewage;
			bool isWater = (projType & GlobalEnums.LisyProjectType.Water) == GlobalEnums.LisyProjectType.Water;

			if (isSewage && isWater)
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.ReferenceAndAddressDatabase, true);
			else if (isSewage || isWater)
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.ReferenceDatabase, true);
			else
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.None, true);
		}

		/// <summary>
		/// Same flag mapping as the obsolete OpenProject, but passes runDb800 false, so no database
		/// update is attempted.
		/// </summary>
		[Obsolete("Use the OpenProjectUnsafe(string projectName, GlobalEnums.LisyProjectType projType, DependencyDatabases dependencyDbs) overload instead")]
		public Project OpenProjectUnsafe<ProjectSettingsType>(string projectName, GlobalEnums.LisyProjectType projType) where ProjectSettingsType : ProjectSettings, new()
		{
			bool isSewage = (projType & GlobalEnums.LisyProjectType.Sewage) == GlobalEnums.LisyProjectType.Sewage;
			bool isWater = (projType & GlobalEnums.LisyProjectType.Water) == GlobalEnums.LisyProjectType.Water;

			if (isSewage && isWater)
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.ReferenceAndAddressDatabase, false);
			else if (isSewage || isWater)
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.ReferenceDatabase, false);
			else
				return OpenProject<ProjectSettingsType>(projectName, projType, DependencyDatabases.None, false);
		}

		/// <summary>
		/// Opens a new project with the specified database depencencies, running CyvizaDb800 on all databases if it is necessary.
		/// </summary>
		public Project OpenProject<ProjectSettingsType>(string projectName, GlobalEnums.LisyProjectType projType, DependencyDatabases dependencyDbs) where ProjectSettingsType : ProjectSettings, new()
		{
			return this.OpenProject<ProjectSettingsType>(projectName, projType, dependencyDbs, runDb800: true);
		}

		/// <summary>
		/// Opens a new project with the specified database depencencies without running CyvizaDb800
		/// </summary>
		public Project OpenProjectUnsafe<ProjectSettingsType>(string projectName, GlobalEnums.LisyProjectType projType, DependencyDatabases dependencyDbs) where ProjectSettingsType : ProjectSettings, new()
		{
			return this.OpenProject<ProjectSettingsType>(projectName, projType, dependencyDbs, runDb800: false);
		}

		/// <summary>
		/// Carries out all four public open overloads; in the SQLite implementation a null return
		/// means a CyvizaDb800 update returned false.
		/// </summary>
		protected abstract Project OpenProject<ProjectSettingsType>(string projectName, GlobalEnums.LisyProjectType projType, DependencyDatabases dependencyDbs, bool runDb800) where ProjectSettingsType : ProjectSettings, new();


		/// <summary>
		/// Stores the given path as the project's reference database; the SQLite implementation
		/// rewrites the Referenzdatenbank column of tabParaProjekt.
		/// </summary>
		public abstract void SetReferenceDb(string projectName, string refName);

		public abstract void SetAddressDb(string projectName, string adrName);

		public abstract bool IsProjectOpen(string projectName);

		/// <summary>
		/// Stays silent in debug mode, when no license checker is loaded, or when its KundenNr is
		/// 9999; otherwise it asks the user yes/no and, only on yes, hands the three paths to
		/// ProjectSender.
		/// </summary>
		private void DefaultCyvizaDb800UpdateFailedHandler(string projectDbPath, string refDbPath, string adrDbPath)
		{
			if (LibrarySettings.DebugMode)
				return;

			HardlockDemon hardlockDemon = HardlockDemon.GetInstance();

			if (hardlockDemon.LicenseChecker == null
				|| hardlockDemon.LicenseChecker.getDllDaten().KundenNr == 9999)
			{
				return;
			}

			if (MessageBox.Show(ProjectClassesResource.DB800_UPDATE_FAILED_HANDLER_MESSAGE,
								ProgramInformation.ProgramInfo,
								MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			ProjectSender ps = new ProjectSender();
			ps.SendProjectAfterDb800Fail(projectDbPath, refDbPath, adrDbPath);
		}

		/// <summary>
		/// Shows a warning, then lets the user pick a reference database and a template; a picked
		/// file that already exists is used as it is.
		/// </summary>
		private bool DefaultMissingReferenceDatabaseHandler(string projectPath, ref string missingRefDbPath)
		{
			MessageBox.Show(ProjectClassesResource.MISSING_REFDB_HANDLER_MESSAGE,
							ProgramInformation.ProgramInfo,
							MessageBoxButtons.OK, MessageBoxIcon.Hand);

			using ReferenceDatabaseDialog refDbDialog = new ReferenceDatabaseDialog(projectPath, missingRefDbPath);
			if (refDbDialog.ShowDialog() != DialogResult.OK)
				return false;

			// A path that does not exist yet is created from the template, and its format can only
			// be guessed from the file name. The same format is a plain copy, an Access template
			// into a SQLite target is converted, and any other pairing returns false before
			// anything is written to the project.
			if (!File.Exists(refDbDialog.RefDbPath))
			{
				DatabaseFormat templateFormat = DatabaseFormatTools.DetermineDatabaseFormat(refDbDialog.RefDbTemplatePath);
				DatabaseFormat targetFormat = DatabaseFormatTools.GuessDatabaseFormatFromFileName(refDbDialog.RefDbPath);

				if (templateFormat == targetFormat)
				{
					File.Copy(refDbDialog.RefDbTemplatePath, refDbDialog.RefDbPath);
				}
				else if (templateFormat == DatabaseFormat.ACCESS && targetFormat == DatabaseFormat.SQLITEV3)
				{
					AccessToSQLiteConverter converter = new AccessToSQLiteConverter();
					converter.Convert(refDbDialog.RefDbTemplatePath, refDbDialog.RefDbPath);
				}
				else
					return false;
			}

			// Records the choice in the project and hands it back through the ref parameter, so
			// the caller continues with the new path.
			this.SetReferenceDb(projectPath, refDbDialog.RefDbPath);
			missingRefDbPath = refDbDialog.RefDbPath;

			return true;
		}

		/// <summary>
		/// Same flow as the reference handler, for the address database, written through
		/// SetAddressDb.
		/// </summary>
		private bool DefaultMissingAdressDatabaseHandler(string projectPath, ref string missingAdrDbPath)
		{
			MessageBox.Show(ProjectClassesResource.MISSING_ADRDB_HANDLER_MESSAGE,
							ProgramInformation.ProgramInfo,
							MessageBoxButtons.OK, MessageBoxIcon.Hand);

			using AddressDatabaseDialog adrDbDialog = new AddressDatabaseDialog(projectPath, missingAdrDbPath);
			if (adrDbDialog.ShowDialog() != DialogResult.OK)
				return false;

			if (!File.Exists(adrDbDialog.AdrDbPath))
			{
				DatabaseFormat templateFormat = DatabaseFormatTools.DetermineDatabaseFormat(adrDbDialog.AdrDbTemplatePath);
				DatabaseFormat targetFormat = DatabaseFormatTools.GuessDatabaseFormatFromFileName(adrDbDialog.AdrDbPath);

				if (templateFormat == targetFormat)
				{
					File.Copy(adrDbDialog.AdrDbTemplatePath, adrDbDialog.AdrDbPath);
				}
				else if (templateFormat == DatabaseFormat.ACCESS && targetFormat == DatabaseFormat.SQLITEV3)
				{
					AccessToSQLiteConverter converter = new AccessToSQLiteConverter();
					converter.Convert(adrDbDialog.AdrDbTemplatePath, adrDbDialog.AdrDbPath);
				}
				else
					return false;
			}

			this.SetAddressDb(projectPath, adrDbDialog.AdrDbPath);
			missingAdrDbPath = adrDbDialog.AdrDbPath;

			return true;
		}

		/// <summary>
		/// Reads the dependency paths from the first row of tabParaProjekt, over a connection
		/// chosen for the file's format. Returns false only when that table is missing; if the
		/// table exists but is empty, it returns true and both paths stay null.
		/// </summary>
		internal bool GetRefAdrDb(string projectName, out string refDbPath, out string adrDbPath)
		{
			refDbPath = adrDbPath = null;

			using (DatabaseConnection connect = DatabaseConnectionFactory.Create(projectName))
			{
				connect.Open();
				if (connect.GetTableNames().Contains("tabParaProjekt"))
				{
					using (System.Data.Common.DbCommand command = connect.CreateCommand("SELECT Referenzdatenbank, Adressdatenbank FROM tabParaProjekt;"))
					using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							refDbPath = reader.SafeToString("Referenzdatenbank");
							adrDbPath = reader.SafeToString("Adressdatenbank");
						}
					}

					return true;
				}
			}

			return false;
		}
	}
}
