// Stand-in for the Jet OLE DB provider (System.Data.OleDb over an Access .mdb), which does not run
// on Linux: the same class names over a SQLite file through Mono.Data.Sqlite. Only the members that
// the site calls. It turns the Access SQL the site uses into SQLite SQL (select top N, delete * from,
// now(), date text written in the server's culture), raises every SQL error as OleDbException and,
// as OLE DB does, returns -1 from ExecuteNonQuery on a SELECT.
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbException : Exception
	{
		public OleDbException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	public class OleDbConnection
	{
		internal SqliteConnection sqlite;

		static OleDbConnection()
		{
			SqliteFunction.RegisterFunction(typeof(NowFunction));
		}

		public OleDbConnection(string connectionString)
		{
			Match m = Regex.Match(connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase);
			sqlite = new SqliteConnection("Data Source=" + m.Groups[1].Value + ";Version=3;Default Timeout=30");
		}

		public ConnectionState State
		{
			get { return sqlite.State; }
		}

		public void Open()
		{
			try
			{
				sqlite.Open();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public void Close()
		{
			sqlite.Close();
		}
	}

	public class OleDbCommand
	{
		public OleDbConnection Connection;
		public string CommandText;

		public OleDbCommand()
		{
		}

		public OleDbCommand(string sql, OleDbConnection connection)
		{
			CommandText = sql;
			Connection = connection;
		}

		internal SqliteCommand ToSqlite()
		{
			return new SqliteCommand(AccessSql.Translate(CommandText), Connection.sqlite);
		}

		public int ExecuteNonQuery()
		{
			try
			{
				using (SqliteCommand command = ToSqlite())
				{
					if (!AccessSql.IsSelect(command.CommandText))
						return command.ExecuteNonQuery();
					command.ExecuteReader().Close();
					return -1;
				}
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public object ExecuteScalar()
		{
			try
			{
				using (SqliteCommand command = ToSqlite())
					return command.ExecuteScalar();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		// The rows are read at once and the connection is given back, so a reader left open
		// holds no lock on the database file.
		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			DataTable table = new DataTable();
			try
			{
				using (SqliteCommand command = ToSqlite())
				using (SqliteDataReader reader = command.ExecuteReader())
					table.Load(reader);
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
			finally
			{
				if (behavior == CommandBehavior.CloseConnection)
					Connection.Close();
			}
			return new OleDbDataReader(table);
		}
	}

	public class OleDbDataReader
	{
		private DataTable table;
		private int row = -1;

		internal OleDbDataReader(DataTable table)
		{
			this.table = table;
		}

		public bool Read()
		{
			return ++row < table.Rows.Count;
		}

		public object this[string name]
		{
			get { return table.Rows[row][name]; }
		}

		public void Close()
		{
		}
	}

	public class OleDbDataAdapter
	{
		private OleDbCommand command;

		public OleDbDataAdapter(string sql, OleDbConnection connection)
		{
			command = new OleDbCommand(sql, connection);
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return Fill(dataSet, 0, 0, srcTable);
		}

		public int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable)
		{
			try
			{
				using (SqliteCommand sqlite = command.ToSqlite())
				using (SqliteDataAdapter adapter = new SqliteDataAdapter(sqlite))
					return adapter.Fill(dataSet, startRecord, maxRecords, srcTable);
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}
	}

	// now() of Access: the local time in the form SQLite keeps dates.
	[SqliteFunction(Name = "now", Arguments = 0, FuncType = FunctionType.Scalar)]
	public class NowFunction : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}

	internal static class AccessSql
	{
		private static Regex top = new Regex(@"^(\s*select\s+(?:distinct\s+)?)top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static Regex deleteAll = new Regex(@"^\s*delete\s+\*\s+from\b", RegexOptions.IgnoreCase);
		private static Regex literal = new Regex(@"'((?:[^']|'')*)'");
		private static Regex dateText = new Regex(@"^\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}( \d{1,2}:\d{2}(:\d{2})?( ?[AP]M)?)?$", RegexOptions.IgnoreCase);

		public static bool IsSelect(string sql)
		{
			return Regex.IsMatch(sql, @"^\s*select\b", RegexOptions.IgnoreCase);
		}

		public static string Translate(string sql)
		{
			sql = deleteAll.Replace(sql, "delete from");
			Match m = top.Match(sql);
			if (m.Success)
				sql = m.Groups[1].Value + m.Groups[3].Value + " limit " + m.Groups[2].Value;
			return literal.Replace(sql, IsoDate);
		}

		// Jet read date text written in the server's culture as a date; SQLite keeps dates in ISO form.
		private static string IsoDate(Match m)
		{
			string text = m.Groups[1].Value;
			DateTime date;
			if (dateText.IsMatch(text) && DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
				return "'" + date.ToString(text.IndexOf(':') < 0 ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss") + "'";
			return m.Value;
		}
	}
}
