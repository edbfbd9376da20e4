/*
 * Keeps a restorable copy of a project's database file next to it. SingleProjectSnapshotStrategy
 * copies the database to a snapshot file and holds that file open with no sharing; holding the
 * stream is what makes an instance the owner, and only the owner reverts or deletes.
 * NoSnapshotStrategy does nothing and never owns a snapshot.
 */
using System;
using System.IO;

namespace BaseLibrary.ProjectClasses
{
	abstract class SnapshotStrategy : IDisposable
	{
		protected readonly Project project;
				
		public abstract void CreateSnapshot();

		public abstract void RevertSnapshot();

		public abstract void DeleteSnapshot();

		public abstract bool IsSnapshotOwner();

		public SnapshotStrategy(Project project)
		{
			this.project = project;
		}
		
		/// <summary>
		/// Appends a suffix to the full path, e.g. C:\p\net.db becomes C:\p\net.db_snapshot.
		/// </summary>
		protected virtual string GetSnapshotName(string fileName)
		{
			return $"{fileName}_snapshot";
		}

		public abstract void Dispose();
	}

	class NoSnapshotStrategy : SnapshotStrategy
	{
		public NoSnapshotStrategy()
			: base(null)
		{
		}

		public override void CreateSnapshot()
		{
		}

		public override void RevertSnapshot()
		{
		}

		public override void DeleteSnapshot()
		{
		}

		public override bool IsSnapshotOwner()
		{
			return false;
		}

		public override void Dispose()
		{
		}
	}

	class SingleProjectSnapshotStrategy : SnapshotStrategy
	{
		FileStream snapshotStream;

		public SingleProjectSnapshotStrategy (Project project)
			: base(project)
		{
		}

		public override void CreateSnapshot()
		{
			string snapshotName = GetSnapshotName(project.ProjectDb.Database);
			if (!File.Exists(snapshotName))
			{
				File.Copy(project.ProjectDb.Database, snapshotName);
				LockSnapshotFile(snapshotName);
			}
			else
			{
				// An owner must release its own lock first, because FileShare.None would also
				// block this process from overwriting the file.
				if (IsSnapshotOwner())
				{
					UnlockSnapshotFile();
					File.Copy(project.ProjectDb.Database, snapshotName, true);
					LockSnapshotFile(snapshotName);
				}
				else
				{
					//Versuche die Datei zu überschreiben, wenn möglich.
					try
					{
						// Without ownership the overwrite is tried anyway; if it fails, for
						// example because another holder keeps the file locked, the exception is
						// swallowed and this instance stays a non-owner.
						File.Copy(project.ProjectDb.Database, snapshotName, true);
						LockSnapshotFile(snapshotName);
					}
					catch (Exception)
					{ }
				}
			}
		}

		public override void RevertSnapshot()
		{
			if (!IsSnapshotOwner())
				return;

			string snapshotName = GetSnapshotName(project.ProjectDb.Database);
			if (File.Exists(snapshotName))
			{
				// The lock is dropped so the snapshot can be read for the copy, and the finally
				// block takes it again, so ownership survives a failed revert that is rethrown as
				// SnapshotRevertException.
				UnlockSnapshotFile();
				try
				{
					File.Copy(snapshotName, project.ProjectDb.Database, true);
				}
				catch (Exception ex)
				{
					throw new SnapshotRevertException(project.ProjectDb.Database, ex);
				}
				finally
				{
					LockSnapshotFile(snapshotName);
				}				
			}
		}

		public override void DeleteSnapshot()
		{
			if (!IsSnapshotOwner())
				return;

			UnlockSnapshotFile();
			// After this the instance is no longer the owner, so later revert or delete calls do
			// nothing.
			File.Delete(GetSnapshotName(project.ProjectDb.Database));
		}

		public override bool IsSnapshotOwner()
		{
			return snapshotStream != null;
		}

		private void LockSnapshotFile(string snapshotName)
		{
			snapshotStream = new FileStream(snapshotName, FileMode.Open, FileAccess.Read, FileShare.None);
		}

		/// <summary>
		/// The stream is closed and cleared, so IsSnapshotOwner reports false until the next lock.
		/// </summary>
		private void UnlockSnapshotFile()
		{
			snapshotStream.Close();
			snapshotStream = null;
		}		

		public override void Dispose()
		{
			GC.SuppressFinalize(this);

			// Releases the lock but leaves the snapshot file on disk.
			if (snapshotStream != null)
			{
				snapshotStream.Dispose();
			}
		}
	}
}
