/*
 * Pairs a filled DataSet with the DbDataAdapter that filled it, so edits made to the DataSet can
 * later be written back through the same adapter. Update lets a command builder from the given
 * connection supply the adapter's write commands before pushing the changes. Dispose releases both
 * objects, and after it Update silently does nothing.
 */
using System;
using System.Data;
using System.Data.Common;

namespace BaseLibrary.Database
{
    /// <summary>
    /// Reprasents the query result from a database source.
    /// </summary>
    public class DbResult : IDisposable
    {
        #region Class Memebers
        protected DataSet dataSet;
        protected DbDataAdapter dataAdapter;
        #endregion

        #region Construction
        public DbResult(DataSet dataSet, DbDataAdapter dataAdapter)
        {
            this.dataSet = dataSet;
            this.dataAdapter = dataAdapter;
        }
        #endregion

        #region Properties
        public virtual DataSet DataSet
        {
            get { return dataSet; }
            set { dataSet = value; }
        }

        public virtual DbDataAdapter DataAdapter
        {
            get { return dataAdapter; }
            set { dataAdapter = value; }
        }
        #endregion

        #region Public Members
        public virtual void Update(DatabaseConnection dbConnection)
        {
            if (IsDisposed())
            {
                return;
            }
            using (var cb = dbConnection.CreateCommandBuilder())
            {
                // Both known connection types quote identifiers with square brackets. Any other
                // connection type keeps the builder's default quoting.
                if (dbConnection is AccessDatabaseConnection)
                {
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                }
                else if (dbConnection is SQLiteDatabaseConnection)
                {
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                }

                // The adapter must be attached before Update so the builder can generate the
                // insert, update and delete commands the adapter lacks. Without it, Update fails
                // for modified rows.
                cb.DataAdapter = dataAdapter;
                dataAdapter.Update(dataSet);                
            }
        }
        #endregion  

        #region IDisposable Implementation/Members
        private bool disposed = false;

        public void Dispose()
        {
            if (IsDisposed())
            {
                return;
            }
            GC.SuppressFinalize(this);

            this.CleanUpManagedResources();

            // The flag is set only after cleanup, so a second Dispose call returns early instead
            // of disposing the members again.
            disposed = true;
        }

        #region Helper Methods
        /// <summary>
        /// Dispose managed resources.
        /// </summary>
        protected virtual void CleanUpManagedResources()
        {
            //Dispose all member objects that are IDisposable
            if (dataAdapter != null)
            {                
                // Null checks are needed because the public setters allow either member to be
                // replaced with null.
                dataAdapter.Dispose();
            }
            if (dataSet != null)
            {
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Checks if this object has been disposed.
        /// </summary>
        /// <returns>Is the object disposed.</returns>
        protected virtual bool IsDisposed()
        {
            return disposed;
        }
        #endregion
        #endregion
    }
}
