/*
 * Checks DataService against the shared Msm.db database: connection-string reading, identifier
 * quoting, string encodings, named XML commands, error reporting, object caching and server time.
 * Several tests edit the in-memory configuration document that DataService exposes and restore it
 * in finally blocks, because later tests read the same document. The Collection attribute keeps
 * these tests from running in parallel with the other Msm.db classes.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using MsmInterface;
using Xunit;
namespace MsmInterface.Tests
{
	[Collection("Msm.db")]
	public class DataServiceTests
	{
		/// <summary>
		/// ConnectionString_IsReadPlainOrDecrypted expects Encrypted to yield exactly this text.
		/// </summary>
		private const string Plain = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=Msm.db";
		// Made once with: printf '%s' "$Plain" | openssl enc -aes-128-cbc -K 4d736d496e7465726661636532303236 -iv 4d736d496e7465726661636549563136 -base64 -A
		private const string Encrypted = "Y/b+t4nOzuV8gRfKlxVnewrIbAACrkyciP/WSh73mymhJmknCIn3mwufDHbBKM8q0qAWSLMzc4dP7ZwN5eGE/A==";
		private static XmlElement ConnectionElement
		{
			get
			{
				// These tests rely on DataService reading this element's attributes and text on
				// each call, so an edit takes effect at once.
				return DataService.ConfigurationDocument["configuration"]["connectionString"];
			}
		}

		[Fact]
		public void ConnectionString_IsReadPlainOrDecrypted()
		{
			Assert.Equal(Plain, DataService.ConnectionString);
			try
			{
				ConnectionElement.SetAttribute("Encrypt", "True");
				ConnectionElement.InnerText = Encrypted;
				Assert.Equal(Plain, DataService.ConnectionString);
			}
			finally
			{
				// Encrypt and the text must be restored together, or every later test would
				// connect through a wrong string.
				ConnectionElement.SetAttribute("Encrypt", "False");
				ConnectionElement.InnerText = Plain;
			}
		}

		[Fact]
		public void Eds_QuotesPerDatabaseType()
		{
			Assert.Equal("[Medic_Id]", DataService.Eds("Medic_Id"));
			Assert.Equal("[Medic_Id]", DataService.Eds("[Medic_Id]"));
			// Surrounding spaces are trimmed and the star stays unquoted, so SELECT * remains
			// valid.
			Assert.Equal("*", DataService.Eds(" * "));
			try
			{
				ConnectionElement.SetAttribute("DatabaseType", "Oracle");
				// Oracle quoting also uppercases, so Medic_Id becomes "MEDIC_ID".
				Assert.Equal("\"MEDIC_ID\"", DataService.Eds("Medic_Id"));
				ConnectionElement.SetAttribute("DatabaseType", "Sql Server");
				Assert.Equal("[Medic_Id]", DataService.Eds("Medic_Id"));
				ConnectionElement.SetAttribute("DatabaseType", "Other");
				Assert.Equal("Medic_Id", DataService.Eds("Medic_Id"));
			}
			finally
			{
				// MicrosoftJet quotes with brackets, like the first three asserts expect.
				ConnectionElement.SetAttribute("DatabaseType", "MicrosoftJet");
			}
		}

		[Fact]
		public void StringAndByteArray_RoundTripInTheChosenEncoding()
		{
			// Without an encoding the bytes are little-endian UTF-16: 'A' is 0x41 0x00 and 中
			// (U+4E2D) is 0x2D 0x4E.
			Assert.Equal(new byte[] { 0x41, 0, 0x2d, 0x4e }, DataService.StringToByteArray("A中"));
			Assert.Equal("A中", DataService.ByteArrayToString(new byte[] { 0x41, 0, 0x2d, 0x4e }, null));
			byte[] utf8 = DataService.StringToByteArray("A中", Encoding.UTF8);
			// UTF-8 also gives four bytes (one for A, three for 中), so only the round trip tells
			// the encodings apart.
			Assert.Equal(4, utf8.Length);
			Assert.Equal("A中", DataService.ByteArrayToString(utf8, Encoding.UTF8));
		}

		[Fact]
		public void RunXmlSql_RunsEachTypeWithEscapedValues()
		{
			XmlElement commands = DataService.ConfigurationDocument["configuration"]["SqlCommands"];
			// Each {@n} takes the nth argument after the key; O'Brien's quote checks that values
			// are escaped before they are placed inside a SQL literal.
			XmlElement update = AddCommand(commands, "NonQuery", "SetOffice", "UPDATE [Medic_Base] SET [Medic_Office] = '{@1}' WHERE [Medic_Id] = '{@0}'");
			XmlElement read = AddCommand(commands, "Scalar", "GetOffice", "SELECT [Medic_Office] FROM [Medic_Base] WHERE [Medic_Id] = '{@0}'");
			try
			{
				// A NonQuery command returns the affected row count and a Scalar command returns
				// the value. GetShiftInfoIdentities returns a DataSet, and at 09:00 only S1 lists
				// D002.
				Assert.Equal(1, DataService.RunXmlSql("SetOffice", "D002", "O'Brien 诊室"));
				Assert.Equal("O'Brien 诊室", DataService.RunXmlSql("GetOffice", "D002"));
				DataSet ds = (DataSet)DataService.RunXmlSql("GetShiftInfoIdentities", "D002", "2026-12-13 09:00:00");
				Assert.Single(ds.Tables[0].Rows);
				Assert.Equal("S1", ds.Tables[0].Rows[0][0]);
				Assert.Null(DataService.RunXmlSql("NoSuchKey"));
			}
			finally
			{
				// Removing the added commands leaves the shared configuration as the other tests
				// expect.
				commands.RemoveChild(update);
				commands.RemoveChild(read);
			}
		}
		private static XmlElement AddCommand(XmlElement commands, string type, string key, string sql)
		{
			XmlElement command = DataService.ConfigurationDocument.CreateElement("SqlCommand");
			command.SetAttribute("Type", type);
			command.SetAttribute("Key", key);
			command.AppendChild(DataService.ConfigurationDocument.CreateElement("SqlString")).InnerText = sql;
			return (XmlElement)commands.AppendChild(command);
		}

		[Fact]
		public void FailingStatement_SetsLastError_UntilTheNextSuccess()
		{
			// Each failing call returns null, or -1 for a non-query, and stores SQLite's message
			// in LastError.
			Assert.Null(DataService.RunSelectSql("SELECT * FROM [NoSuchTable]"));
			Assert.Contains("no such table", DataService.LastError);
			Assert.Null(DataService.RunScalarSelectSql("SELECT [Nothing] FROM [Medic_Base]"));
			Assert.Contains("no such column", DataService.LastError);
			Assert.Equal(-1, DataService.RunNonQuerySql("DELETE FROM [NoSuchTable]"));
			Assert.Contains("no such table", DataService.LastError);
			// SQLite returns integers as long, hence 1L; the success also resets LastError to
			// null.
			Assert.Equal(1L, DataService.RunScalarSelectSql("SELECT 1"));
			Assert.Null(DataService.LastError);
		}

		[Fact]
		public void GetShiftObject_LoadsTheRowOnceAndCachesIt()
		{
			Medic_Base doctor = DataService.GetShiftObject(typeof(Medic_Base), "D001") as Medic_Base;
			Assert.Equal("张三", doctor.Medic_Name);
			Assert.Equal("D001", doctor.Identity);
			Assert.Equal("Medic_Base", doctor.RelatedTable);
			Assert.Equal("医生", doctor.ClassDescription);
			// The second call returns the same instance, so loaded objects are cached per type and
			// id.
			Assert.Same(doctor, DataService.GetShiftObject(typeof(Medic_Base), "D001"));
			// The quote inside the id must not break the query: no row comes back, yet LastError
			// stays null.
			Assert.Null(DataService.GetShiftObject(typeof(Medic_Base), "D9'99"));
			Assert.Null(DataService.LastError);
			// A null id, and a type that is not a shift object, both give null.
			Assert.Null(DataService.GetShiftObject(typeof(Medic_Base), null));
			Assert.Null(DataService.GetShiftObject(typeof(DataServiceTests), "D001"));
			// NeededEmployeeCount is an INTEGER column: its value is read as text too
			Assert.Equal("2", DataService.GetShiftObject(typeof(ShiftInfo), "S1")["NeededEmployeeCount"]);
		}

		[Fact]
		public void Medic_Base_ToStringFull_ShowsItsOwnDivisionAndGroup()
		{
			Medic_Base doctor = DataService.GetShiftObject(typeof(Medic_Base), "D001") as Medic_Base;
			// The full form joins label:value lines with \n. D002 was seeded without Medic_Group,
			// so that field reads back null.
			Assert.Equal("用户名:张三\n职称:主任医师\n所属大科室:内科\n所属病区:一病区", doctor.ToString("full"));
			Medic_Base noGroup = DataService.GetShiftObject(typeof(Medic_Base), "D002") as Medic_Base;
			Assert.Equal("外科", noGroup.Medic_Division);
			Assert.Null(noGroup.Medic_Group);
		}

		[Fact]
		public void GetServerTime_IsTheDatabaseLocalTime()
		{
			// The database clock must report local time, not UTC, to land within a minute of
			// DateTime.Now.
			Assert.InRange(DataService.GetServerTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}
	}
}
