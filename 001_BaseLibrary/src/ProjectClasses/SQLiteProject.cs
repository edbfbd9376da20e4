/*
 * Makes the optional reference and address databases reachable through the single SQLite project
 * connection by attaching them under the fixed aliases RefDb and AdrDb, so that queries can join
 * across them. Opening attaches both after the base open step, and closing detaches both before
 * the base close step. Setting a new path detaches and then re-attaches the database. Join queries
 * mark foreign tables with $REFDB$ or $ADRDB$, which are rewritten to the alias followed by a dot.
 */
using BaseLibrary.Database;
using System;
using System.Text.RegularExpressions;

namespace BaseLibrary.ProjectClasses
{
  public class SQLiteProject : Project
  {
    internal SQLiteProject(SQLiteDatabaseConnection projectDbConnection, ProjectSettings settings)
      : base(projectDbConnection, settings)
    {
    }

    internal SQLiteProject(SQLiteDatabaseConnection projectDbConnection, SQLiteDatabaseConnection refDbConnection,
      ProjectSettings settings)
      : base(projectDbConnection, refDbConnection, settings)
    {
    }

    internal SQLiteProject(SQLiteDatabaseConnection projectDbConnection, SQLiteDatabaseConnection refDbConnection,
      SQLiteDatabaseConnection adrDbConnection, ProjectSettings settings)
      : base(projectDbConnection, refDbConnection, adrDbConnection, settings)
    {
    }

    protected override void OpenDatabases()
    {
      // Attaching runs on projectDb, so it comes after the base open step.
      base.OpenDatabases();

      AttachReferenceDatabase();
      AttachAddressDatabase();
    }

    protected override void CloseDatabases()
    {
      // Detaching comes before the base close, mirroring the order in OpenDatabases.
      DetachReferenceDatabase();
      DetachAddressDatabase();

      base.CloseDatabases();
    }

    public override DatabaseConnection CreateDbConnection(string database)
    {
      return new SQLiteDatabaseConnection(database);
    }

    public override void SetReferenceDb(string refDbPath)
    {
      base.SetReferenceDb(refDbPath);
      // Detaching first frees the RefDb alias so it can be attached again for the new path.
      DetachReferenceDatabase();
      AttachReferenceDatabase();
    }

    public override void SetAddressDb(string adrDbPath)
    {
      base.SetAddressDb(adrDbPath);
      DetachAddressDatabase();
      AttachAddressDatabase();
    }

    public override string ProcessRefDbJoinQuery(string query)
    {
      string alias = $"{GetAttachedReferenceDatabaseAlias()}.";
      // Case-insensitive and replaces every occurrence: "SELECT * FROM $refdb$Items" becomes
      // "SELECT * FROM RefDb.Items".
      return Regex.Replace(query, @"\$REFDB\$", alias, RegexOptions.IgnoreCase);
    }

    public override string ProcessAdrDbJoinQuery(string query)
    {
      string alias = $"{GetAttachedAddressDatabaseAlias()}.";
      return Regex.Replace(query, @"\$ADRDB\$", alias, RegexOptions.IgnoreCase);
    }

    public void AttachReferenceDatabase()
    {
      // Does nothing when no reference database is set.
      if (referenceDb != null)
      {
        var typedDb = (SQLiteDatabaseConnection)projectDb;
        typedDb.AttachDatabase(referenceDb.Database, GetAttachedReferenceDatabaseAlias());
      }
    }

    public void DetachReferenceDatabase()
    {
      // Skipped when the alias is not attached, so it is safe to call before any attach has
      // happened.
      if (IsReferenceDatabaseAttached())
      {
        var typedDb = (SQLiteDatabaseConnection)projectDb;
        typedDb.DetachDatabase(GetAttachedReferenceDatabaseAlias());
      }
    }

    public bool IsReferenceDatabaseAttached()
    {
      var typedDb = (SQLiteDatabaseConnection)projectDb;
      return typedDb.IsDatabaseAttached(GetAttachedReferenceDatabaseAlias());
    }

    public string GetAttachedReferenceDatabaseAlias()
    {
      // Shared by attach, detach, the attached check and ProcessRefDbJoinQuery, so all four must
      // agree on this name.
      return "RefDb";
    }

    public void AttachAddressDatabase()
    {
      // Does nothing when no address database is set.
      if (addressDb != null)
      {
        var typedDb = (SQLiteDatabaseConnection)projectDb;
        typedDb.AttachDatabase(addressDb.Database, GetAttachedAddressDatabaseAlias());
      }
    }

    public void DetachAddressDatabase()
    {
      if (IsAddressDatabaseAttached())
      {
        var typedDb = (SQLiteDatabaseConnection)projectDb;
        typedDb.DetachDatabase(GetAttachedAddressDatabaseAlias());
      }
    }

    public bool IsAddressDatabaseAttached()
    {
      var typedDb = (SQLiteDatabaseConnection)projectDb;
      return typedDb.IsDatabaseAttached(GetAttachedAddressDatabaseAlias());
    }

    public string GetAttachedAddressDatabaseAlias()
    {
      return "AdrDb";
    }
  }
}
