/*
 * Implements project creation and opening for projects kept in SQLite files. NewProject builds the
 * project and optional dependency databases from templates, converting Access templates and
 * copying SQLite ones, links the dependencies into tabParaProjekt and may run CyvizaDb800 updates.
 * OpenProject validates the files, runs the updates when asked, reads the settings from the
 * project database, resolves missing dependencies through the base class handlers, and finally
 * opens a SQLiteProject over one, two or three connections. SetReferenceDb and SetAddressDb write
 * the links that both creation and the missing-database handlers rely on.
 */
using System;
using System.IO;

using BaseLibrary.Database;
using BaseLibrary.Database.FormatConversion;
using BaseLibrary.GlobalEnums;
using BaseLibrary.Hardlock;
using BaseLibrary.CyvizaDb800;

namespace BaseLibrary.ProjectClasses
{
	public class SQLiteProjectManager : ProjectManager
	{
		#region Creating projects

		public override void NewProject(string projectDbName,
										string projectDbTemplate,
										string refDbName,
										string refDbTemplate,
										string adrDbName,
										string adrDbTemplate,
										LisyProjectType projType)
		{
			// A dependency is created only when both its name and template are non-blank, so the
			// empty strings passed by the shorter base overloads skip it.
			bool createRefDb = !string.IsNullOrWhiteSpace(refDbName) && !string.IsNullOrWhiteSpace(refDbTemplate);
			bool createAdrDb = !string.IsNullOrWhiteSpace(adrDbName) && !string.IsNullOrWhiteSpace(adrDbTemplate);

			AccessToSQLiteConverter converter = new AccessToSQLiteConverter();

			DatabaseFormat projTemplateFormat = DatabaseFormatTools.DetermineDatabaseFormat(projectDbTemplate);			
			// A template in any format other than Access or SQLite version 3 is neither converted
			// nor copied here.
			if (projTemplateFormat == DatabaseFormat.ACCESS)
			{
				converter.Convert(projectDbTemplate, projectDbName);
			}
			else if (projTemplateFormat == DatabaseFormat.SQLITEV3)
			{
				File.Copy(projectDbTemplate, projectDbName);
			}

			// Clears attributes such as ReadOnly that were copied from the template; OpenProject
			// refuses a read-only project file with an IOException.
			File.SetAttributes(projectDbName, FileAttributes.Normal);


			if (createRefDb)
			{
				// An existing file at the reference path is kept and only linked, not overwritten
				// from the template.
				bool refDbExists = File.Exists(refDbName);
				if (refDbExists == false)
				{
					DatabaseFormat refTemplateFormat = DatabaseFormatTools.DetermineDatabaseFormat(refDbTemplate);
					if (refTemplateFormat == DatabaseFormat.ACCESS)
					{
						converter.Convert(refDbTemplate, refDbName);
					}
					else if (refTemplateFormat == DatabaseFormat.SQLITEV3)
					{
						File.Copy(refDbTemplate, refDbName);
					}
				}

				File.SetAttributes(refDbName, FileAttributes.Normal);
				SetReferenceDb(projectDbName, refDbName);
			}

			if (createAdrDb)
			{
				bool adrDbExists = File.Exists(adrDbName);
				if (adrDbExists == false)
				{
					DatabaseFormat adrTemplateFormat = DatabaseFormatTools.DetermineDatabaseFormat(adrDbTemplate);
					if (adrTemplateFormat == DatabaseFormat.ACCESS)
					{
						converter.Convert(adrDbTemplate, adrDbName);
					}
					else if (adrTemplateFormat == DatabaseFormat.SQLITEV3)
					{
						File.Copy(adrDbTemplate, adrDbName);
					}
				}

				File.SetAttributes(adrDbName, FileAttributes.Normal);
				SetAddressDb(projectDbName, adrDbName);
			}

			// CyvizaDb800 runs only outside debug mode and with a loaded license checker whose
			// LCID is not 1031. Only the project and, if created, the reference database are
			// updated here; the address database is not.
			if (!LibrarySettings.DebugMode)			
			{
				LicenceChecker licChecker = HardlockDemon.GetInstance().LicenseChecker;
				if (licChecker != null && licChecker.getDllDaten().LCID != 1031)
				{
					#pragma warning disable 618 //warning CS0618: UpdateProjectDb is obsolete
					CyvizaDb800Tools.UpdateProjectDb(projectDbName, projType);

					if (createRefDb)
						CyvizaDb800Tools.UpdateRefDb(refDbName);
					#pragma warning restore 618
				}
			}
		}

		#endregion

		#region Opening projects
		
		/// <summary>
		/// Opens a project from the 800er DB-Format
		/// </summary>
		protected override Project OpenProject<ProjectSettingsType>(string projectName, LisyProjectType projType, DependencyDatabases dependencyDbs, bool runDb800)
		{
			// The project file must exist and must not be read-only before any database is
			// touched.
			if (!File.Exists(projectName))
				throw new FileNotFoundException(string.Format(TextResource.FILE_NOT_FOUND, projectName));

			//Falls das Projekt read-only sein sollte, Programm-Exit
			FileAttributes fileAttributes = File.GetAttributes(projectName);
			if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, projectName));

			ProjectSettingsType projectSettings;
			string refPath, adrPath;

			// A false update result means the project is not opened and the caller gets null; a
			// DatabaseUpdateException goes to the failure handler instead and is rethrown.
			try
			{
				// Projekt-DB updaten => Projekt kann beendet werden
				#pragma warning disable 618 //warning CS0618: UpdateProjectDb is obsolete
				if (runDb800 && !CyvizaDb800Tools.UpdateProjectDb(projectName, projType))
					return null;
				#pragma warning restore 618
			}
			catch (DatabaseUpdateException)
			{
				// The dependency paths are read for the handler only when dependencies were
				// requested; otherwise the handler gets null for both.
				if (this.CyvizaDb800UpdateOperationFailedHandler != null)
				{
					string refDbPath = null,
							adrDbPath = null;
					if (dependencyDbs != DependencyDatabases.None)
					{
						this.GetRefAdrDb(projectName, out refDbPath, out adrDbPath);
					}

					this.CyvizaDb800UpdateOperationFailedHandler(projectName, refDbPath, adrDbPath);
				}

				throw;
			}

			// Settings are read after the update step, over a connection that is closed again
			// before any dependency database is opened; the dependency paths below come from these
			// settings.
			projectSettings = new ProjectSettingsType();

			using (SQLiteDatabaseConnection connection = new SQLiteDatabaseConnection(projectName))
			{
				connection.Open();
				projectSettings.ReadSettings(connection);
			}

			refPath = projectSettings.ReferenceDbPath;
			adrPath = projectSettings.AddressDbPath;



			//Referenzdatenbank öffnen
			if (dependencyDbs == DependencyDatabases.ReferenceDatabase || dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
			{
				// A path counts as valid only if it exists and is absolute, so a relative path
				// goes to the missing-database handler even when it resolves to a file. A found
				// file that is read-only throws at once instead of asking the handler.
				if (File.Exists(refPath) && Path.IsPathRooted(refPath))
				{
					//Prüfen, ob die DB Lese- oder Schreibgeschützt ist
					fileAttributes = File.GetAttributes(refPath);

					if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, refPath));							
				}
				else //Gefundene Referenzdatenbank falsch
				{
					// With no handler, or when the handler returns false, this throws; on success
					// refPath holds the path the handler chose or created.
					if (MissingReferenceDatabaseHandler == null || !MissingReferenceDatabaseHandler(projectName, ref refPath))
						throw new MissingReferenceDatabaseException(refPath);							
				}
				
				// DB updaten => Projekt kann beendet werden
				try
				{
					#pragma warning disable 618 //warning CS0618: UpdateRefDb is obsolete
					// Same rule as for the project: false returns null, and an exception is
					// reported with the settings' address path, which has not been checked yet,
					// then rethrown.
					if (runDb800 && !CyvizaDb800Tools.UpdateRefDb(refPath))
						return null;
					#pragma warning restore 618
				}
				catch (DatabaseUpdateException)
				{
					if (this.CyvizaDb800UpdateOperationFailedHandler != null)
						this.CyvizaDb800UpdateOperationFailedHandler(projectName, refPath, adrPath);

					throw;
				}

			}

			//Adressdatenbank öffnen
			if (dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
			{
				// Checked only for ReferenceAndAddressDatabase, with the same existence,
				// rooted-path and read-only rules as the reference database.
				if (File.Exists(adrPath) && Path.IsPathRooted(adrPath)) //Gefundene Adressdatenbank korrekt
				{
					//Prüfen, ob die DB Lese- oder Schreibgeschützt ist
					fileAttributes = File.GetAttributes(adrPath);

					if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, adrPath));					
				}
				else // Gefundene Adressdatenbank falsch
				{
					if (MissingAddressDatabaseHandler == null || !MissingAddressDatabaseHandler(projectName, ref adrPath))
						throw new MissingAddressDatabaseException(adrPath);
				}

				// DB updaten => Projekt kann beendet werden
				try
				{
					#pragma warning disable 618 //warning CS0618: UpdateAdrDb is obsolete
					// A false result here returns null even though the project and reference
					// databases have already been updated.
					if (runDb800 && !CyvizaDb800Tools.UpdateAdrDb(adrPath))
						return null;
					#pragma warning restore 618
				}
				catch (DatabaseUpdateException)
				{
					if (this.CyvizaDb800UpdateOperationFailedHandler != null)
						this.CyvizaDb800UpdateOperationFailedHandler(projectName, refPath, adrPath);

					throw;
				}
			}

			//Project objekt anlegen
			if (dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
			{
				// The connections are passed to SQLiteProject before its OpenProject call; their
				// number, one to three, matches the requested dependencies.
				SQLiteDatabaseConnection prC = new SQLiteDatabaseConnection(projectName),
											rfC = new SQLiteDatabaseConnection(refPath),
											adC = new SQLiteDatabaseConnection(adrPath);

				SQLiteProject project = new SQLiteProject(prC, rfC, adC, projectSettings);
				project.OpenProject();
				return project;
			}
			else if (dependencyDbs == DependencyDatabases.ReferenceDatabase)
			{
				SQLiteDatabaseConnection prC = new SQLiteDatabaseConnection(projectName),
											rfC = new SQLiteDatabaseConnection(refPath);

				SQLiteProject project = new SQLiteProject(prC, rfC, projectSettings);
				project.OpenProject();
				return project;
			}
			else
			{
				SQLiteDatabaseConnection prC = new SQLiteDatabaseConnection(projectName);

				SQLiteProject project = new SQLiteProject(prC, projectSettings);
				project.OpenProject();
				return project;
			}
		}
		
		#endregion

		#region Changing project dependencies
		
		public override void SetReferenceDb(string projectName, string refName)
		{
			using (SQLiteDatabaseConnection connection = new SQLiteDatabaseConnection(projectName))
			{
				connection.Open();

				// Has no WHERE clause, so every row of tabParaProjekt gets the new path; the path
				// is passed as a parameter, not placed inside the SQL text.
				using (System.Data.Common.DbCommand updateCommand = connection.CreateCommand("UPDATE tabParaProjekt SET Referenzdatenbank = @refDb;"))
				{
					updateCommand.Parameters.Add(connection.CreateParameter("refDb", refName));
					updateCommand.ExecuteNonQuery();
				}
			}
		}

		public override void SetAddressDb(string projectName, string adrName)
		{
			using (SQLiteDatabaseConnection connection = new SQLiteDatabaseConnection(projectName))
			{
				connection.Open();

				// Same whole-table update, for the Adressdatenbank column.
				using (System.Data.Common.DbCommand updateCommand = connection.CreateCommand("UPDATE tabParaProjekt SET Adressdatenbank = @adrDb;"))
				{
					updateCommand.Parameters.Add(connection.CreateParameter("adrDb", adrName));
					updateCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Delegates to SQLiteDatabaseConnection.DatabaseInUse for the project file.
		/// </summary>
		public override bool IsProjectOpen(string projectName)
		{
			return SQLiteDatabaseConnection.DatabaseInUse(projectName);
		}

		#endregion
	}
}
