// Stand-in for System.Data.OleDb, which works on Windows only: the few members that
// MsmInterface.DataService calls, handing the real work to Microsoft.Data.Sqlite. The Provider=
// part of the OleDb connection string is dropped; the rest (Data Source=...) goes to SQLite.
using System.Data.Common;
using Microsoft.Data.Sqlite;
namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal readonly SqliteConnection Connection;
		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			builder.Remove("Provider");
			Connection = new SqliteConnection(builder.ConnectionString);
		}
		public ConnectionState State
		{
			get
			{
				return Connection.State;
			}
		}
		public void Open()
		{
			Connection.Open();
		}
		public void Close()
		{
			Connection.Close();
		}
	}
	public class OleDbCommand
	{
		private readonly SqliteCommand command;
		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			command = new SqliteCommand(commandText, connection.Connection);
		}
		public object ExecuteScalar()
		{
			return command.ExecuteScalar();
		}
		public int ExecuteNonQuery()
		{
			return command.ExecuteNonQuery();
		}
	}
	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			SelectCommand = new SqliteCommand(selectCommandText, selectConnection.Connection);
		}
	}
}
