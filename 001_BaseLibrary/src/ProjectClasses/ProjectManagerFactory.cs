/*
 * Picks the ProjectManager subclass for a database format: Access gives AccessProjectManager,
 * SQLite version 3 gives SQLiteProjectManager, and any other format throws
 * ArgumentOutOfRangeException; the path overload detects the file's format first.
 */
using System;

using BaseLibrary.Database;

namespace BaseLibrary.ProjectClasses
{
	public static class ProjectManagerFactory
	{
		public static ProjectManager Create(string databasePath)
		{
			return Create(DatabaseFormatTools.DetermineDatabaseFormat(databasePath));
		}

		public static ProjectManager Create(DatabaseFormat dbFormat)
		{
			if (dbFormat == DatabaseFormat.ACCESS)
			{
				return new AccessProjectManager();
			}
			else if (dbFormat == DatabaseFormat.SQLITEV3)
			{
				return new SQLiteProjectManager();
			}
			else
			{
				throw new ArgumentOutOfRangeException($"Unknown database format: {dbFormat}");
			}
		}
	}
}
