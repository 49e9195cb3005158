// Stand-in for System.Data.SqlClient: SQL Server is not here, MariaDB is. These are the SqlClient
// types and members the code calls, handing on to MySqlConnector. Where the code relies on SQL
// Server's ways, they are kept: a string parameter is cut to its Size, output values are read back
// by "@Name", a data adapter opens and closes a closed connection, and the T-SQL of the inline
// statements (dbo., [name], count=COUNT(*), TOP n, GETDATE(), DATEDIFF(dd, a, b)) runs unchanged.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.SqlClient
{
	public sealed class SqlConnection : IDisposable
	{
		internal readonly MySqlConnection Inner;

		public SqlConnection(string connectionString)
		{
			Inner = new MySqlConnection(connectionString);
		}

		public string ConnectionString
		{
			get { return Inner.ConnectionString; }
		}

		public ConnectionState State
		{
			get { return Inner.State; }
		}

		public void Open()
		{
			try { Inner.Open(); }
			catch (MySqlException e) { throw new SqlException(e); }
		}

		public void Close()
		{
			Inner.Close();
		}

		public void Dispose()
		{
			Inner.Dispose();
		}

		/// <summary>
		/// A server error from this call, from Commit or from Rollback comes out as MySqlException
		/// rather than the SqlException that SqlClient throws, since only Open, the Execute calls
		/// and Fill wrap it.
		/// </summary>
		public SqlTransaction BeginTransaction()
		{
			return new SqlTransaction(Inner.BeginTransaction());
		}
	}

	public sealed class SqlTransaction : IDisposable
	{
		internal readonly MySqlTransaction Inner;

		internal SqlTransaction(MySqlTransaction inner)
		{
			Inner = inner;
		}

		public void Commit()
		{
			Inner.Commit();
		}

		public void Rollback()
		{
			Inner.Rollback();
		}

		public void Dispose()
		{
			Inner.Dispose();
		}
	}

	public sealed class SqlException : Exception
	{
		internal SqlException(MySqlException inner) : base(inner.Message, inner)
		{
		}
	}

	public sealed class SqlParameter
	{
		public string ParameterName;
		public SqlDbType SqlDbType;
		public ParameterDirection Direction = ParameterDirection.Input;
		public int Size;
		public object Value;
	}

	public sealed class SqlParameterCollection : IEnumerable
	{
		private readonly List<SqlParameter> list = new List<SqlParameter>();

		public SqlParameter this[string parameterName]
		{
			// A name that no parameter has gives null here, where SqlClient throws
			// IndexOutOfRangeException.
			get { return list.Find(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
		}

		public SqlParameter Add(SqlParameter parameter)
		{
			list.Add(parameter);
			return parameter;
		}

		public SqlParameter Add(string parameterName, SqlDbType sqlDbType)
		{
			SqlParameter parameter = new SqlParameter();
			parameter.ParameterName = parameterName;
			parameter.SqlDbType = sqlDbType;
			return Add(parameter);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public sealed class SqlCommand
	{
		public string CommandText;
		public CommandType CommandType = CommandType.Text;
		public SqlConnection Connection;
		public SqlTransaction Transaction;
		public int CommandTimeout = 30;
		public readonly SqlParameterCollection Parameters = new SqlParameterCollection();

		// Names of the COUNT(*) columns of the statement: SQL Server gives them as int.
		internal readonly List<string> CountColumns = new List<string>();

		public SqlCommand()
		{
		}

		public SqlCommand(string commandText, SqlConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		public int ExecuteNonQuery()
		{
			return Run(c => c.ExecuteNonQuery());
		}

		public object ExecuteScalar()
		{
			return Run(c => c.ExecuteScalar());
		}

		internal T Run<T>(Func<MySqlCommand, T> execute)
		{
			MySqlCommand inner = CreateInner();
			try
			{
				T result = execute(inner);
				ReadOutputs(inner);
				return result;
			}
			catch (MySqlException e)
			{
				throw new SqlException(e);
			}
		}

		internal MySqlCommand CreateInner()
		{
			// With no Connection set, this throws NullReferenceException, where SqlClient throws
			// InvalidOperationException.
			MySqlCommand inner = new MySqlCommand(Translate(CommandText), Connection.Inner);
			inner.CommandType = CommandType;
			inner.CommandTimeout = CommandTimeout;
			if (Transaction != null)
				inner.Transaction = Transaction.Inner;
			foreach (SqlParameter p in Parameters)
			{
				MySqlParameter mp = new MySqlParameter();
				mp.ParameterName = p.ParameterName;
				mp.Direction = p.Direction;
				object value = p.Value ?? DBNull.Value;
				string text = value as string;
				if (text != null && p.Size > 0 && text.Length > p.Size)
					value = text.Substring(0, p.Size);
				mp.Value = value;
				inner.Parameters.Add(mp);
			}
			return inner;
		}

		internal void ReadOutputs(MySqlCommand inner)
		{
			foreach (SqlParameter p in Parameters)
				if (p.Direction != ParameterDirection.Input)
					p.Value = inner.Parameters[p.ParameterName].Value;
		}

		private string Translate(string sql)
		{
			CountColumns.Clear();
			if (CommandType != CommandType.Text)
				return sql;
			sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\[(\w+)\]", "`$1`");
			sql = Regex.Replace(sql, @"\bGETDATE\(\)", "NOW()", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bDATEDIFF\(\s*dd\s*,\s*([\w.]+)\s*,\s*([\w.]+(?:\(\))?)\s*\)", "DATEDIFF($2, $1)", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\b(\w+)\s*=\s*COUNT\(\*\)", m =>
			{
				CountColumns.Add(m.Groups[1].Value);
				return "COUNT(*) AS " + m.Groups[1].Value;
			}, RegexOptions.IgnoreCase);
			Match top = Regex.Match(sql, @"\bSELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
			if (top.Success)
				sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT ") + " LIMIT " + top.Groups[1].Value;
			return sql;
		}
	}

	public sealed class SqlDataAdapter
	{
		private readonly SqlCommand command;

		public SqlDataAdapter(SqlCommand command)
		{
			this.command = command;
		}

		public int Fill(DataSet dataSet)
		{
			return Fill(dataSet, "Table");
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			SqlConnection connection = command.Connection;
			// A command with no Connection throws NullReferenceException here, where SqlClient's
			// Fill throws InvalidOperationException.
			bool wasClosed = connection.State == ConnectionState.Closed;
			if (wasClosed)
				connection.Open();
			try
			{
				return command.Run(inner =>
				{
					foreach (string name in command.CountColumns)
					{
						DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
						if (!table.Columns.Contains(name))
							table.Columns.Add(name, typeof(int));
					}
					return new MySqlDataAdapter(inner).Fill(dataSet, srcTable);
				});
			}
			finally
			{
				if (wasClosed)
					connection.Close();
			}
		}
	}
}
