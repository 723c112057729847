/*
 * Builds the shared fixture for the Msm.db collection; xUnit creates one TestDatabase before the
 * first test of any class in that collection. The schema is applied through DataService, then rows
 * are written over a separate SQLite connection built from the same configured connection string.
 * Every later test reads these rows through DataService.
 */
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using MsmInterface;
using Xunit;
namespace MsmInterface.Tests
{
	/// <summary>
	/// Applies Schema.sql to the file that Config.xml names and fills it with two doctors, a
	/// group and four shifts on 2026-12-13. INSERT OR REPLACE keeps a second run the same.
	/// </summary>
	public class TestDatabase
	{
		public TestDatabase()
		{
			Assert.NotEqual(-1, DataService.RunNonQuerySql(File.ReadAllText(AppContext.BaseDirectory + "Schema.sql")));
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = DataService.ConnectionString;
			// Provider is an OleDb keyword that SqliteConnection would not accept, so it is
			// removed and only Data Source remains.
			builder.Remove("Provider");
			using(SqliteConnection conn = new SqliteConnection(builder.ConnectionString))
			{
				conn.Open();
				Insert(conn, "Medic_Base", "Medic_Id", "D001", "Medic_Name", "张三", "Medic_Degree", "主任医师", "Medic_Division", "内科", "Medic_Group", "一病区");
				Insert(conn, "Medic_Base", "Medic_Id", "D002", "Medic_Name", "李四", "Medic_Degree", "主治医师", "Medic_Division", "外科");
				Insert(conn, "MedicGroup", "Id", "G1", "Name", "心内组", "Medic_Degrees", "主任医师", "Medic_Groups", "一病区,二病区");
				Insert(conn, "ShiftInfo", "Id", "S1", "Name", "早班", "StartTime", "2026-12-13 08:00:00", "EndTime", "2026-12-13 16:00:00",
					"BeginTime", "2026-12-13 08:05:00", "OverTime", "2026-12-13 16:10:00", "IsLeave", "False", "NeededEmployeeCount", "2",
					"EmployeeIds", "[D001, D002]", "CreatorId", "D002", "MedicDivision", "内科", "MedicGroup", "一病区", "History", "");
				Insert(conn, "ShiftInfo", "Id", "S2", "Name", "全天", "StartTime", "2026-12-13 08:00:00", "EndTime", "2026-12-13 20:00:00",
					"EmployeeIds", "[D001]", "MedicDivision", "外科", "Group", "G1");
				Insert(conn, "ShiftInfo", "Id", "S3", "Name", "备班", "StartTime", "2026-12-13 09:00:00", "EndTime", "2026-12-13 12:00:00",
					"IsLeave", "True", "EmployeeIds", "[D001]", "MedicDivision", "内科");
				// S4 keeps S1's hours but lists D0010, so the tests can check that D001 does not
				// match it by prefix.
				Insert(conn, "ShiftInfo", "Id", "S4", "Name", "夜班", "StartTime", "2026-12-13 08:00:00", "EndTime", "2026-12-13 16:00:00",
					"EmployeeIds", "[D0010]", "MedicDivision", "急诊");
			}
		}
		// pairs: column, value, column, value ...
		private static void Insert(SqliteConnection conn, string table, params string[] pairs)
		{
			// Values are bound as parameters, so quotes in them need no escaping; table and column
			// names go into the text inside brackets.
			SqliteCommand command = conn.CreateCommand();
			string columns = "", values = "";
			for(int i = 0; i < pairs.Length; i += 2)
			{
				columns += (i == 0 ? "" : ", ") + "[" + pairs[i] + "]";
				// Parameters are named after the column's index: $p0, $p2, and so on. An odd
				// number of pairs throws at pairs[i + 1].
				values += (i == 0 ? "" : ", ") + "$p" + i;
				command.Parameters.AddWithValue("$p" + i, pairs[i + 1]);
			}
			// OR REPLACE swaps out a row that clashes on a unique key, so a rerun leaves the same
			// data rather than failing.
			command.CommandText = "INSERT OR REPLACE INTO [" + table + "] (" + columns + ") VALUES (" + values + ")";
			command.ExecuteNonQuery();
		}
	}
	/// <summary>
	/// This name ties the fixture to every test class marked with Collection("Msm.db").
	/// </summary>
	[CollectionDefinition("Msm.db")]
	public class DatabaseCollection : ICollectionFixture<TestDatabase>
	{
	}
}
