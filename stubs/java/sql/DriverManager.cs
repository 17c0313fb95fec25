// Stand-in for the Java class library's java.sql.DriverManager: opens a connection through the
// ADO.NET provider that the JDBC URL names (jdbc:postgresql: Npgsql, jdbc:mysql: or
// jdbc:mariadb: MySqlConnector). The nested classes carry the JDBC calls over to ADO.NET.
namespace java.sql
{
	using global::System.Data.Common;

	public class DriverManager : global::java.lang.Object
	{
		public static Connection getConnection(string url, string user, string password)
		{
			// jdbc:<sub>://host[:port]/database[?key=value&...]
			global::System.Text.RegularExpressions.Match m = global::System.Text.RegularExpressions.Regex.Match(url ?? "",
				@"^jdbc:(postgresql|mysql|mariadb)://([^/:?]+)(?::(\d+))?(?:/([^?]*))?(?:\?(.*))?$");
			if (!m.Success)
			{
				throw new SQLException("No suitable driver found for " + url);
			}
			bool postgres = m.Groups[1].Value == "postgresql";
			DbConnectionStringBuilder b = new DbConnectionStringBuilder();
			b["Host"] = m.Groups[2].Value;
			if (m.Groups[3].Success)
			{
				b["Port"] = m.Groups[3].Value;
			}
			if (m.Groups[4].Value.Length > 0)
			{
				b["Database"] = global::System.Uri.UnescapeDataString(m.Groups[4].Value);
			}
			if (m.Groups[5].Success)
			{
				foreach (string pair in m.Groups[5].Value.Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
					{
						string key = global::System.Uri.UnescapeDataString(pair.Substring(0, eq));
						string value = global::System.Uri.UnescapeDataString(pair.Substring(eq + 1));
						if (key == "user")
						{
							user = user ?? value;
						}
						else if (key == "password")
						{
							password = password ?? value;
						}
					}
				}
			}
			if (user != null)
			{
				b[postgres ? "Username" : "User ID"] = user;
			}
			if (password != null)
			{
				b["Password"] = password;
			}
			DbConnection c = postgres
				? (DbConnection)new global::Npgsql.NpgsqlConnection(b.ConnectionString)
				: new global::MySqlConnector.MySqlConnection(b.ConnectionString);
			try
			{
				c.Open();
			}
			catch (global::System.Exception e)
			{
				c.Dispose();
				throw new SQLException(e.Message, e);
			}
			return new DbConnectionImpl(c, postgres);
		}

		private sealed class DbConnectionImpl : global::java.lang.Object, Connection
		{
			internal readonly DbConnection connection;

			internal readonly bool postgres;

			internal DbTransaction transaction;

			internal DbConnectionImpl(DbConnection connection, bool postgres)
			{
				this.connection = connection;
				this.postgres = postgres;
			}

			internal DbCommand command(string sql)
			{
				DbCommand cmd = connection.CreateCommand();
				cmd.CommandText = sql;
				cmd.Transaction = transaction;
				return cmd;
			}

			public Statement createStatement()
			{
				return new StatementImpl(this);
			}

			public PreparedStatement prepareStatement(string sql)
			{
				return new PreparedStatementImpl(this, sql);
			}

			public void commit()
			{
				if (transaction == null)
				{
					throw new SQLException("Cannot commit when autocommit is enabled");
				}
				wrap(() => { transaction.Commit(); transaction = connection.BeginTransaction(); });
			}

			public void rollback()
			{
				if (transaction == null)
				{
					throw new SQLException("Cannot rollback when autocommit is enabled");
				}
				wrap(() => { transaction.Rollback(); transaction = connection.BeginTransaction(); });
			}

			public bool getAutoCommit()
			{
				return transaction == null;
			}

			public void setAutoCommit(bool autoCommit)
			{
				// Turning autocommit on commits the open transaction, as JDBC does.
				wrap(() =>
				{
					if (autoCommit && transaction != null)
					{
						transaction.Commit();
						transaction = null;
					}
					else if (!autoCommit && transaction == null)
					{
						transaction = connection.BeginTransaction();
					}
				});
			}

			public void close()
			{
				connection.Dispose();
			}
		}

		internal static void wrap(global::System.Action action)
		{
			try
			{
				action();
			}
			catch (DbException e)
			{
				throw new SQLException(e.Message, e);
			}
		}

		internal static T wrap<T>(global::System.Func<T> action)
		{
			try
			{
				return action();
			}
			catch (DbException e)
			{
				throw new SQLException(e.Message, e);
			}
		}

		private sealed class StatementImpl : global::java.lang.Object, Statement
		{
			private readonly DbConnectionImpl connection;

			internal StatementImpl(DbConnectionImpl connection)
			{
				this.connection = connection;
			}

			public bool execute(string sql)
			{
				using (DbCommand cmd = connection.command(sql))
				using (DbDataReader reader = wrap(() => cmd.ExecuteReader()))
				{
					return reader.FieldCount > 0;
				}
			}

			public void close()
			{
			}
		}

		private sealed class PreparedStatementImpl : global::java.lang.Object, PreparedStatement, ParameterMetaData
		{
			private readonly DbConnectionImpl connection;

			private readonly string sql;

			private readonly int parameterCount;

			private readonly object[] values;

			internal PreparedStatementImpl(DbConnectionImpl connection, string sql)
			{
				this.connection = connection;
				// The '?' markers outside quotes become $1, $2... for PostgreSQL; MySQL takes them
				// as they are.
				global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
				global::System.Text.StringBuilder named = new global::System.Text.StringBuilder();
				char quote = '\0';
				int n = 0;
				foreach (char ch in sql)
				{
					if (quote != '\0')
					{
						if (ch == quote)
						{
							quote = '\0';
						}
					}
					else if (ch == '\'' || ch == '"')
					{
						quote = ch;
					}
					else if (ch == '?')
					{
						n++;
						if (connection.postgres)
						{
							sb.Append('$').Append(n);
							named.Append("@p").Append(n);
							continue;
						}
					}
					sb.Append(ch);
					named.Append(ch);
				}
				this.sql = sb.ToString();
				describedSql = named.ToString();
				parameterCount = n;
				values = new object[n];
			}

			private DbCommand command()
			{
				DbCommand cmd = connection.command(sql);
				for (int i = 0; i < parameterCount; i++)
				{
					DbParameter p = cmd.CreateParameter();
					p.Value = values[i] ?? global::System.DBNull.Value;
					cmd.Parameters.Add(p);
				}
				return cmd;
			}

			public ParameterMetaData getParameterMetaData()
			{
				return this;
			}

			public int getParameterCount()
			{
				return parameterCount;
			}

			// The class of the type that the server describes for the parameter (PostgreSQL only:
			// MySQL describes no parameter types before execution).
			public string getParameterClassName(int param)
			{
				if (!connection.postgres)
				{
					throw new SQLException("The types of statement parameters are not known before execution");
				}
				if (parameterTypes == null)
				{
					using (global::Npgsql.NpgsqlCommand cmd = (global::Npgsql.NpgsqlCommand)connection.command(describedSql))
					{
						wrap(() => global::Npgsql.NpgsqlCommandBuilder.DeriveParameters(cmd));
						parameterTypes = new global::NpgsqlTypes.NpgsqlDbType[cmd.Parameters.Count];
						for (int i = 0; i < parameterTypes.Length; i++)
						{
							parameterTypes[i] = cmd.Parameters[i].NpgsqlDbType;
						}
					}
				}
				switch (parameterTypes[param - 1])
				{
					case global::NpgsqlTypes.NpgsqlDbType.Boolean:
						return "java.lang.Boolean";
					case global::NpgsqlTypes.NpgsqlDbType.Smallint:
					case global::NpgsqlTypes.NpgsqlDbType.Integer:
						return "java.lang.Integer";
					case global::NpgsqlTypes.NpgsqlDbType.Bigint:
						return "java.lang.Long";
					case global::NpgsqlTypes.NpgsqlDbType.Real:
						return "java.lang.Float";
					case global::NpgsqlTypes.NpgsqlDbType.Double:
						return "java.lang.Double";
					case global::NpgsqlTypes.NpgsqlDbType.Numeric:
						return "java.math.BigDecimal";
					case global::NpgsqlTypes.NpgsqlDbType.Date:
						return "java.sql.Date";
					default:
						return "java.lang.String";
				}
			}

			private global::NpgsqlTypes.NpgsqlDbType[] parameterTypes;

			// The statement with named markers, which the provider's parser counts when it asks the
			// server to describe the parameters.
			private readonly string describedSql;

			private void set(int parameterIndex, object value)
			{
				if (parameterIndex < 1 || parameterIndex > parameterCount)
				{
					throw new SQLException("Parameter index out of range: " + parameterIndex);
				}
				values[parameterIndex - 1] = value;
			}

			/// <summary>
			/// sqlType is ignored here, so the null goes unbound to a type; JDBC drivers use it to
			/// type the null.
			/// </summary>
			public void setNull(int parameterIndex, int sqlType)
			{
				set(parameterIndex, null);
			}

			public void setString(int parameterIndex, string value)
			{
				set(parameterIndex, value);
			}

			public void setObject(int parameterIndex, object value)
			{
				object v = value;
				if (value is global::java.lang.Boolean)
				{
					v = ((global::java.lang.Boolean)value).booleanValue();
				}
				else if (value is global::java.lang.Double || value is global::java.lang.Float)
				{
					v = ((global::java.lang.Number)value).doubleValue();
				}
				else if (value.GetType().FullName == "java.math.BigDecimal")
				{
					v = decimal.Parse(value.ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (value is global::java.lang.Number)
				{
					v = ((global::java.lang.Number)value).longValue();
				}
				else if (value is Date)
				{
					v = ((Date)value).toDateTime();
				}
				else if (value is global::java.lang.Object)
				{
					v = value.ToString();
				}
				set(parameterIndex, v);
			}

			public bool execute()
			{
				using (DbCommand cmd = command())
				using (DbDataReader reader = wrap(() => cmd.ExecuteReader()))
				{
					return reader.FieldCount > 0;
				}
			}

			public ResultSet executeQuery()
			{
				DbCommand cmd = command();
				return new ResultSetImpl(cmd, wrap(() => cmd.ExecuteReader()));
			}

			public int executeUpdate()
			{
				using (DbCommand cmd = command())
				{
					return wrap(() => cmd.ExecuteNonQuery());
				}
			}

			/// <summary>
			/// Empty here; Java's close also closes the statement's open ResultSet.
			/// </summary>
			public void close()
			{
			}
		}

		private sealed class ResultSetImpl : global::java.lang.Object, ResultSet, ResultSetMetaData
		{
			private readonly DbCommand command;

			private readonly DbDataReader reader;

			internal ResultSetImpl(DbCommand command, DbDataReader reader)
			{
				this.command = command;
				this.reader = reader;
			}

			public bool next()
			{
				// The reader is closed once rows run out, while a JDBC ResultSet stays open until
				// close is called.
				bool more = wrap(() => reader.Read());
				if (!more)
				{
					close();
				}
				return more;
			}

			public string getString(int columnIndex)
			{
				object v = reader.GetValue(columnIndex - 1);
				if (v == null || v is global::System.DBNull)
				{
					return null;
				}
				return global::System.Convert.ToString(v, global::System.Globalization.CultureInfo.InvariantCulture);
			}

			public ResultSetMetaData getMetaData()
			{
				return this;
			}

			public int getColumnCount()
			{
				return reader.FieldCount;
			}

			public string getColumnName(int column)
			{
				return reader.GetName(column - 1);
			}

			public void close()
			{
				reader.Dispose();
				command.Dispose();
			}
		}
	}
}
