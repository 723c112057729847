/*
 * Loads Config.xml from the application base directory once, in the static constructor, and builds
 * one shared OleDbConnection from its connectionString element. Callers run SQL text through the
 * three Run methods, or name a SqlCommand node by Key so RunXmlSql fills its {@n} placeholders and
 * dispatches on the node's Type attribute. LoadFromDatabase builds a SELECT from a ShiftObject
 * node's column names and copies the first row into a new instance, which GetShiftObject caches
 * per type and identity. Each Run method opens the shared connection if it is closed, closes it in
 * finally, and reports failure through LastError instead of throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Xml;
namespace MsmInterface
{
	/// <summary>
	/// 这是个进行数据库连接，XML环境解析的类库，给你的DataBase实例初始化一个XmlDocument，那么我可以通过这个类库来调用数据库
	/// 比如说：你的XML定义里面有一部分是可以用查询语句查询的，而且返回ADO.NET自己定义的对象，那么你可以定义这样的数据库查询XML节点：
	/// <SqlCommands>
	///  <SqlCommand Type="Select" Key="ExternPostInfo">
	///   <SqlString>SELECT * FROM SYS_EXTERND_POST</SqlString>
	///  </SqlCommand>
	/// </SqlCommands>
	/// 那么通过调用 RunSql("ExternPostInfo") 方法你就可以得到一个DataSet
	/// </summary>
	public class DataService
	{
		private static XmlDocument configurationDocument;	// 联接数据库以及操作数据的XML文档
		private static Hashtable shiftObjectTable;															// 以类型为键，{ 以标识符为键， 对象 } 的HashTable 为值的的HashTable
		/// <summary>
		/// Shared by every Run method, so no connection stays open between calls.
		/// </summary>
		private static OleDbConnection conn = null;													// 数据库连接对象
		/// <summary>
		/// Each Run method sets this to message plus stack trace on failure and resets it to null
		/// on success, so it reflects only the latest call.
		/// </summary>
		public static string LastError = null;															// 最近一次 数据存取错误
		#region 配置信息
		/// <summary>
		/// Any exception here, such as the IOException for a missing file, surfaces as a
		/// TypeInitializationException and leaves the class unusable in this AppDomain. The
		/// document must load before conn is built, because ConnectionString reads it.
		/// </summary>
		static DataService()
		{
			configurationDocument = new XmlDocument();
			if (!File.Exists(ConfigurationFilePath))
				throw new IOException("Can not find file: " + ConfigurationFilePath);
			configurationDocument.Load(ConfigurationFilePath);
			shiftObjectTable = new Hashtable();
			conn = new OleDbConnection(ConnectionString);
		}
		/// <summary>
		/// 数据库配置文件（Config.xml）的绝对路径
		/// </summary>
		public static string ConfigurationFilePath
		{
			get
			{
				return AppDomain.CurrentDomain.BaseDirectory + "Config.xml";
			}
		}
		/// <summary>
		/// 读取Config.xml而得到的配置文件
		/// </summary>
		public static XmlDocument ConfigurationDocument
		{
			get
			{
				return configurationDocument;
			}
		}

		/// <summary>
		/// 数据库连接字符串
		/// type为"OleDb"的Type时，conntectionString多使用Data Link File连接
		/// type为"MsSql"时，connectionString多用Data Source={0};Initial Catalog={1};User Id={2};Password={3};公式连接
		/// </summary>
		public static string ConnectionString
		{
			get
			{
				string connectionString = configurationDocument["configuration"]["connectionString"].InnerText.Trim() ;
				// Encrypt is required and must be "true" or "false" in any case; when true, the
				// text goes through SymmetricMethod.Decrypto before use.
				if(Convert.ToBoolean(configurationDocument["configuration"]["connectionString"].Attributes["Encrypt"].Value))
					connectionString = new SymmetricMethod().Decrypto(connectionString);
				return connectionString;
			}
		}
		/// <summary>
		/// 已经读出的所有的类型对象的标识符到对象的映射
		/// </summary>
		public static Hashtable ShiftObjectTable
		{
			get
			{
				return shiftObjectTable;
			}
		}
		/// <summary>
		/// 该属性为静态属性，赋值会影响数据库操作的行为。分为：MicrosoftJet， Oracle， Sql Server
		/// </summary>
		public static string DatabaseType
		{
			get
			{
				return (configurationDocument["configuration"]["connectionString"].Attributes["DatabaseType"].Value);
			}
		}

		private static Encoding encoding = null;
		/// <summary>
		/// 用于存储各种字符串的编码
		/// </summary>
		public static Encoding Encoding
		{
			get
			{
				// Defaults to UTF-16 until a caller sets another; setting null restores that
				// default on the next read.
				if(encoding == null)
					encoding = System.Text.Encoding.Unicode;
				return encoding;
			}
			set
			{
				encoding = value;
			}
		}
		// 获得正确的用于包围成列名称的字符串
		private static string EncapsulateDatabaseString(string fieldName)
		{
			if(fieldName.Trim() == "*")
				return "*" ;
			switch(DatabaseType)
			{
				case "MicrosoftJet":
					if(!fieldName.StartsWith("["))
						return ("[" + fieldName + "]");
					break;
				case "Oracle":
					if(!fieldName.StartsWith("\""))
						return ("\"" + fieldName.ToUpper() + "\"");
					break;
				case "Sql Server":
					if(!fieldName.StartsWith("["))
						return ("[" + fieldName + "]");
					break;
			}
			return fieldName ;
		}
		// 将字符串中的单引号转义，以便安全地放入SQL字符串常量
		private static string EscapeSqlValue(string value)
		{
			// Doubles single quotes, so it's becomes it''s; null stays null.
			return value == null ? null : value.Replace("'", "''");
		}
		#endregion
		#region 基础方法
		/// <summary>
		/// 获得eds过后的字符串
		/// </summary>
		/// <param name="str">要包含的字符串</param>
		/// <returns></returns>
		public static string Eds(string str)
		{
			return EncapsulateDatabaseString(str);
		}

		public static byte[] StringToByteArray(string strImage)
		{
			return StringToByteArray(strImage, Encoding);
		}
		public static byte[] StringToByteArray(string strImage, Encoding encoding)
		{
			return (encoding ?? Encoding).GetBytes(strImage);
		}

		public static string ByteArrayToString(byte[] bytes)
		{
			return ByteArrayToString(bytes, Encoding);
		}
		public static string ByteArrayToString(byte[] bytes, Encoding encoding)
		{
			Encoding usedEncoding = encoding ?? Encoding;
			// GetCharCount sizes the buffer exactly before GetChars decodes into it.
			char[] charArray = new char[usedEncoding.GetCharCount(bytes, 0, bytes.Length)];
			usedEncoding.GetChars(bytes, 0, bytes.Length, charArray, 0);
			return new string(charArray);
		}
		/// <summary>
		/// 运行配置文件中指定的Xml节点
		/// </summary>
		/// <param name="key">Xml节点中的配置参数 "Key"</param>
		/// <param name="parameters">要替换的参数</param>
		/// <returns></returns>
		public static object RunXmlSql( string key, params string[] parameters)
		{
			XmlNode node = configurationDocument.SelectSingleNode("//SqlCommands/SqlCommand[@Key='" + key + "']");
			if(node == null)
				return null;
			string sql = node["SqlString"].InnerText.Trim();
			// Placeholders are {@0}, {@1} and so on; a parameter "A'B" turns x='{@0}' into
			// x='A''B'. A null parameter removes its placeholder, and placeholders without a
			// parameter stay literal.
			for ( int i =0 ; i<parameters.Length ; i++)
				sql = sql.Replace( "{@" +i.ToString()+"}", EscapeSqlValue(parameters[i]));
			if(node != null)
			{
				// Select returns a DataSet, Scalar the raw value and NonQuery a boxed int. An
				// unknown key or Type returns null.
				if(node.Attributes["Type"].Value == "Select")
					return RunSelectSql(sql);
				if(node.Attributes["Type"].Value == "Scalar")
					return RunScalarSelectSql(sql);
				if(node.Attributes["Type"].Value == "NonQuery")
					return RunNonQuerySql(sql);
			}
			return null;
		}
		/// <summary>
		/// 运行SELECT类型的SQL语句（会返回一个DataSet）
		/// </summary>
		/// <param name="strSql">要运行的SQL语句</param>
		/// <returns>会返回一个DataSet</returns>
		public static DataSet RunSelectSql(string strSql)
		{
			DataSet ds = new DataSet();
			try
			{
				if(conn.State == ConnectionState.Closed)
					conn.Open();
				DbDataAdapter adapter = new OleDbDataAdapter(strSql, conn);
				// Fill adds one table per result set; on any exception the method returns null
				// rather than an empty DataSet.
				adapter.Fill(ds);
			}
			catch(Exception ex)
			{
				LastError = ex.Message+"\n"+ex.StackTrace;
				return null;
			}
			finally
			{
				if(conn != null)
					conn.Close();
			}
			LastError = null;
			return ds;
		}

		/// <summary>
		/// 运行标量计算的SELECT类型的SQL语句（会返回一个单一条的值）
		/// </summary>
		/// <param name="strSql">要运行的SQL语句</param>			
		/// <returns>会返回一个单一条的值</returns>
		public static object RunScalarSelectSql(string strSql)
		{
			try
			{
				OleDbCommand command = new OleDbCommand(strSql, conn);
				if(conn.State == ConnectionState.Closed)conn.Open();
				LastError = null;
				// A null result can mean no rows or a failure; LastError tells them apart.
				return command.ExecuteScalar();
			}
			catch(Exception ex)
			{
				LastError = ex.Message+"\n"+ex.StackTrace;
				return null;
			}
			finally
			{
				if(conn != null)
					conn.Close();
			}
		}
		/// <summary>
		/// 运行非查询类的SQL语句 Delete，Insert， DDL， DCL……（会返回受影响的条数）
		/// </summary>
		/// <param name="strSql">要运行的SQL语句</param>
		/// <returns>会返回受影响的条数</returns>
		public static int RunNonQuerySql(string strSql)
		{
			try
			{
				if(conn.State == ConnectionState.Closed)
					conn.Open();
				// ExecuteNonQuery also returns -1 for statements such as DDL, so LastError is what
				// separates that from the failure value below.
				int res = new OleDbCommand(strSql.Trim(), conn).ExecuteNonQuery();
				LastError = null;
				return res;
			}
			catch(Exception ex)
			{
				LastError = ex.Message + "\n" + ex.StackTrace;
				return -1;
			}
			finally
			{
				if(conn != null)
					conn.Close();
			}
		}
		#endregion
		#region 高层方法
		/// <summary>
		/// 载入数据库中的信息
		/// </summary>
		/// <param name="type">要取出的对象的类型 typeof（X）</param>
		/// <param name="identity">要取出的对象的标识符</param>
		/// <returns>可能为Null</returns>
		public static ShiftObject LoadFromDatabase(Type type, string identity)
		{
			// Matches on the type's short Name, so same-named classes in different namespaces
			// share one mapping.
			XmlNode node = ConfigurationDocument.SelectSingleNode("//ShiftObjects/ShiftObject[@Type='" + type.Name + "']");
			if(node != null)
			{
				string relatedTable = node.Attributes["RelatedTable"].Value;
				string identityName = node["Identity"].Attributes[ "Name"].Value;
				string description = node.Attributes["Description"] == null ? null : node.Attributes["Description"].Value ;
				StringBuilder sb = new StringBuilder();
				// Takes the Name of every Property below the node's child elements plus the
				// Identity child. For example, Identity Id and Properties Name and Date give
				// "[Id], [Name], [Date]" under MicrosoftJet; the trailing ", " is then removed.
				foreach(XmlNode neededColumn in node.SelectNodes("(*//Property|Identity)/@Name"))
					sb.Append(Eds(neededColumn.Value)).Append(", ");
				if(sb.Length > 2)
					sb.Remove(sb.Length - 2, 2);
				DataSet ds = RunSelectSql("SELECT " +sb.ToString()+ " FROM "+Eds(relatedTable)+" WHERE "+Eds(identityName)+"='" + EscapeSqlValue(identity) + "';");
				if(ds != null)
				{
					if(ds.Tables != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
					{
						// The type needs a public parameterless constructor; if it is not a
						// ShiftObject, the cast gives null and the method returns null.
						ShiftObject so = Activator.CreateInstance(type) as ShiftObject;
						if(so != null)
						{
							// Only the first row is used. Each column becomes a string entry and
							// DBNull becomes null, so subclass getters must parse values back.
							foreach(DataColumn dc in ds.Tables[0].Columns)
							   so[dc.ColumnName] = ds.Tables[0].Rows[0].IsNull(dc) ? null : ds.Tables[0].Rows[0][dc].ToString() ;
							so.IdentityName = identityName;
							so.ClassDescription = description ;
							so.RelatedTable = relatedTable ;
							return so;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 获得指定类型，具体标识符的指定对象
		/// </summary>
		/// <param name="type">指定的类型 typeof（X）</param>
		/// <param name="identity">标识符</param>
		/// <returns>如果未能获得此对象，会返回null</returns>
		public static ShiftObject GetShiftObject(Type type, string identity)
		{
			// shiftObjectTable maps Type to a Hashtable from identity to instance. Only successful
			// loads are cached, so a missing row is queried again on every call. Cached instances
			// are shared, and a change made by one caller is seen by all.
			if(shiftObjectTable.ContainsKey(type))
				if( identity == null )
					return null ;
				else if (((Hashtable)shiftObjectTable[type]).ContainsKey(identity))
					return ((Hashtable)shiftObjectTable[type])[identity] as ShiftObject;
				else
				{
					ShiftObject so = LoadFromDatabase(type, identity);
					if(so != null)
					{
						((Hashtable)shiftObjectTable[type])[identity] = so;
						return so;
					}
					else
						return null;
				}
			else
			{
				ShiftObject so = LoadFromDatabase(type, identity);
				if(so != null)
				{
					if(!shiftObjectTable.ContainsKey(type))
						shiftObjectTable[type] = new Hashtable();
					((Hashtable)shiftObjectTable[type])[identity] = so;
					return so;
				}
				else
					return null;
			}
		}

		/// <summary>
		/// 根据XML配置文件中的配置节点从数据库中取出一个DataSet，从DataSet中得到Table[0].Columns["ServerTime"]，
		/// </summary>
		/// <returns></returns>
		public static DateTime GetServerTime()
		{
			// The command's result must print as text DateTime.Parse accepts; a null result throws
			// NullReferenceException.
			return DateTime.Parse(RunXmlSql( "GetServerTime").ToString());
		}
		#endregion

	}
}
