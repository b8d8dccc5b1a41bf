// Replacement for System.Data.OleDb, which Mono does not implement: only the members that
// OleDbManager calls, handing on to Mono.Data.Sqlite. The OLE DB string's Data Source names the
// SQLite file. Compiled into the plug-in only off Windows; these types win over System.Data's
// (warning CS0436).
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Connection = new SqliteConnection("Data Source=" + builder["Data Source"] + ";BinaryGUID=False");
        }

        internal SqliteConnection Connection { get; }

        public void Open()
        {
            Connection.Open();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter _adapter;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            _adapter = new SqliteDataAdapter(selectCommandText, selectConnection.Connection);
        }

        public SqliteCommand SelectCommand => _adapter.SelectCommand;

        public int Fill(DataSet dataSet, string srcTable)
        {
            return _adapter.Fill(dataSet, srcTable);
        }

        public void Dispose()
        {
            _adapter.Dispose();
        }
    }
}
