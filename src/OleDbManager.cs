/*
 * Wraps one OLE DB connection to the current Act! database, opened in the constructor from the
 * framework's connection string. It runs SELECT statements and returns the first column of each
 * row as a Guid. The plugin creates one at each logon and disposes it at logoff, at unload or at
 * the next logon.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Act.UI;

namespace NoAssociatedContacts
{
    internal class OleDbManager : IDisposable
    {
        private readonly ActApplication _actApp = ActApplication.Instance;

        private OleDbConnection _databaseConnection;

        internal string ConnectionString { get; set; }

        public OleDbConnection DatabaseConnection
        {
            get => _databaseConnection;
            set => _databaseConnection = value;
        }

        public OleDbManager()
        {
            LoadOleDbConnection();
        }

        private void LoadOleDbConnection()
        {
            ConnectionString = _actApp.ActFramework.CurrentACTOLEDB2;
            // Raises the connection timeout when the string contains the text "Connect
            // Timeout=30"; otherwise the string is unchanged.
            ConnectionString = ConnectionString.Replace("Connect Timeout=30", "Connect Timeout=3000");

            DatabaseConnection = new OleDbConnection(ConnectionString);
            DatabaseConnection.Open();
        }

        public System.Collections.Generic.List<Guid> RunQuery(string tableName, string query)
        {
            // The whole statement, including any string literals, is upper-cased before it runs.
            var sql = query.ToUpper();

            var dataSet = new DataSet();

            using (var adapter = new OleDbDataAdapter(sql, _databaseConnection))
            {
                adapter.SelectCommand.CommandTimeout = 180;

                adapter.Fill(dataSet, tableName);

                ModifyTablesForOleDb(dataSet);

                // The first column of every row must hold a non-null Guid, or Field<Guid> throws;
                // a query with no rows gives an empty list. Tables[0] is the table Fill just
                // created, since the DataSet is new.
                return dataSet.Tables[0].AsEnumerable().Select(x => x.Field<Guid>(0)).ToList();
            }
        }


        private void ModifyTablesForOleDb(DataSet dataSet)
        {
            if (dataSet == null)
            {
                return;
            }

            if (dataSet.Tables == null)
            {
                return;
            }

            foreach (DataTable dataTable in dataSet.Tables)
            {
                if (dataTable.Columns == null)
                {
                    // A table with a null column collection ends the whole method, not just the
                    // handling of that table.
                    return;
                }

                foreach (DataColumn column in dataTable.Columns)
                {
                    column.ColumnName = column.ColumnName.ToUpper();
                }
            }
        }
       
        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes every Dispose call after the first do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    DatabaseConnection?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
