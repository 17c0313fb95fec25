/*
 * Implements an XPath extension function that inserts one row into a database table. It takes a
 * database connection argument, a table name and a map of column names to values. Table and column
 * names are checked against an identifier pattern. Each map entry becomes a column name plus a "?"
 * placeholder, and its value is atomized to exactly one item. The statement is prepared and each
 * value is converted to the Java class the driver reports for its parameter, then bound, executed
 * and committed when auto-commit is off. SQL errors become XPath errors with code SXSQ0004, and
 * the function returns the empty sequence.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

#pragma warning disable 1591

namespace com.weldelia.functions.sql
{
	public class SQLInsertFn : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(34)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SQLInsertFn()
		{
		}

		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[LineNumberTable(new byte[]
		{
			159, 179, 106, 110, 142, 104, 124, 105, 103, 99, 
			127, 8, 107, 105, 138, 115, 106, 110, 106, 159, 
			12, 111, 133, 191, 13, 117, 201, 99, 127, 68, 
			130, 191, 7, 31, 61, 97, 191, 43, 159, 63, 
			105, 130, 110, 162, 110, 123, 182, 31, 54, 97, 
			255, 68, 69, 159, 18, 159, 39, 104, 104, 191, 
			1, 255, 160, 94, 23, 255, 28, 105, 159, 160, 
			96, 2, 98, 191, 18
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Arguments are positional: the connection, the table name taken from the first item's
			// string value, and the map of column to value. The map cast fails if the third
			// argument's first item is not a map.
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			string tableName = arguments[1].head().getStringValue();
			net.sf.saxon.ma.map.MapItem mapItem = (net.sf.saxon.ma.map.MapItem)arguments[2].head();
			// The table name is checked before it is put into the SQL text, because it is
			// concatenated and never bound as a parameter.
			SQLInsertFn.checkIdentifier(tableName, context);
			// The column list and the placeholder list are built side by side so that the nth
			// column always matches the nth "?". For example, the map {"id": 1, "name": "x"} and
			// table t give INSERT INTO t (id,name) VALUES (?,?). An empty map gives INSERT INTO t
			// () VALUES (), and the database decides what happens to it.
			global::java.lang.StringBuilder stringBuilder = new global::java.lang.StringBuilder(120).append("INSERT INTO ").append(tableName).append(" (");
			global::java.lang.StringBuilder placeholders = new global::java.lang.StringBuilder(120);
			// Collects one atomic value per column, in placeholder order, for binding after the
			// statement is prepared.
			global::java.util.List values = new global::java.util.ArrayList();
			int columnCount = 0;
			global::java.util.Iterator iterator = mapItem.keyValuePairs().iterator();
			while (iterator.hasNext())
			{
				net.sf.saxon.ma.map.KeyValuePair keyValuePair = (net.sf.saxon.ma.map.KeyValuePair)iterator.next();
				// The old count is read before the increment, so a comma goes before every entry
				// except the first.
				int columnIndex = columnCount;
				columnCount++;
				if (columnIndex > 0)
				{
					stringBuilder.append(',');
					placeholders.append(',');
				}
				// Column names come from the key's string value and get the same identifier check
				// as the table name.
				string columnName = keyValuePair.key.getStringValue();
				SQLInsertFn.checkIdentifier(columnName, context);
				stringBuilder.append(columnName);
				placeholders.append('?');
				// Each value is atomized. A node gives its typed value, and an empty or multi-item
				// result is rejected below. For example, the sequence (1, 2) has length 2 and
				// raises the singleton error.
				net.sf.saxon.om.AtomicSequence atomicSequence = net.sf.saxon.expr.Atomizer.atomize(keyValuePair.value);
				if (atomicSequence.getLength() != 1)
				{
					string exceptionOccurred = new global::java.lang.StringBuilder().append("sql:insert - new value must be a singleton - actual length = ").append(atomicSequence.getLength()).toString();
					throw new net.sf.saxon.trans.XPathException(exceptionOccurred);
				}
				values.add((object)atomicSequence.head());
			}
			stringBuilder.append(") VALUES (").append((object)placeholders).append(')');
			try
			{
				// The SQL text holds only checked identifiers and "?" markers. All values travel
				// as bound parameters.
				object statement = SQLInsertFn.Method_java_sql_Connection_prepareStatement(connection, stringBuilder.toString());
				// Holds the exception that escapes the try body, so the finally block can tell a
				// normal close from a close during failure.
				global::System.Exception failure = null;
				try
				{
					object parameterMetaData = SQLInsertFn.Method_java_sql_PreparedStatement_getParameterMetaData(statement);
					// JDBC parameter indexes start at 1, and the values list is walked in the same
					// order the placeholders were written.
					int parameterIndex = 1;
					global::java.util.Iterator valueIterator = values.iterator();
					while (valueIterator.hasNext())
					{
						net.sf.saxon.value.AtomicValue atomicValue = (net.sf.saxon.value.AtomicValue)valueIterator.next();
						string className;
						try
						{
							// Asks the driver for the Java class of this parameter. Drivers that
							// cannot answer throw SQLException, and that case falls back to
							// binding the value as a string.
							className = SQLInsertFn.Method_java_sql_ParameterMetaData_getParameterClassName(parameterMetaData, parameterIndex);
						}
						catch (global::System.Exception __ex)
						{
							// Only a SQLException is absorbed here. Any other exception keeps
							// propagating.
							if (ByteCodeHelper.DynamicMapException(__ex, ByteCodeHelper.MapFlags.Unused, SQLInsertFn.Field_java_sql_SQLException_Dynamic()) == null)
							{
								throw;
							}
							className = "java.lang.String";
						}
						object value;
						// String types and date types get dedicated paths. Every other class name
						// is loaded and handled by the general converter.
						if (className == "java.lang.String")
						{
							value = atomicValue.getStringValue();
						}
						else if (className == "java.sql.Date")
						{
							// java.sql.Date.valueOf parses only the JDBC date escape form
							// yyyy-[m]m-[d]d. A value whose string form has another layout makes
							// it throw IllegalArgumentException, which is not a SQLException, so
							// it is not turned into SXSQ0004.
							value = SQLInsertFn.Method_java_sql_Date_valueOf(atomicValue.getStringValue());
						}
						else
						{
							try
							{
								// The class is loaded by name through the shared caller identity,
								// then Saxon's converter maps the XPath primitive type to that
								// Java class for a single value.
								global::java.lang.Class type = global::java.lang.Class.forName(className, SQLInsertFn.GetCallerID());
								net.sf.saxon.expr.PJConverter converter = net.sf.saxon.expr.PJConverter.allocate(context.getConfiguration(), atomicValue.getPrimitiveType(), net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, type);
								value = converter.convert(atomicValue, type, context);
							}
							catch (global::java.lang.ClassNotFoundException)
							{
								// The class name reported by the driver could not be loaded, so
								// the error names that class.
								throw new net.sf.saxon.trans.XPathException(new global::java.lang.StringBuilder().append("sql:insert() - cannot convert value to required class ").append(className).toString());
							}
						}
						SQLInsertFn.Method_java_sql_PreparedStatement_setObject(statement, parameterIndex, value);
						parameterIndex++;
					}
					// The row count returned by executeUpdate is ignored.
					SQLInsertFn.Method_java_sql_PreparedStatement_executeUpdate(statement);
					// Commits only when auto-commit is off. With auto-commit on, the driver has
					// already committed the update.
					if (!SQLInsertFn.Method_java_sql_Connection_getAutoCommit(connection))
					{
						SQLInsertFn.Method_java_sql_Connection_commit(connection);
					}
				}
				catch (global::System.Exception __ex2)
				{
					failure = __ex2;
					throw;
				}
				finally
				{
					// Closes the statement on both paths. If the body failed, an exception from
					// close is attached to the original as suppressed, so the first error is kept.
					if (statement != null)
					{
						if (failure == null)
						{
							SQLInsertFn.Method_java_sql_PreparedStatement_close(statement);
						}
						else
						{
							try
							{
								SQLInsertFn.Method_java_sql_PreparedStatement_close(statement);
							}
							catch (global::System.Exception closeException)
							{
								global::java.lang.Throwable.instancehelper_addSuppressed(failure, closeException);
							}
						}
					}
				}
			}
			catch (global::System.Exception __ex3)
			{
				// Any failure from prepare, bind, execute, commit or close is checked for the
				// SQLException type. Other exceptions, including the XPathExceptions raised above,
				// are rethrown unchanged.
				global::System.Exception sqlException = ByteCodeHelper.DynamicMapException(__ex3, ByteCodeHelper.MapFlags.None, SQLInsertFn.Field_java_sql_SQLException_Dynamic());
				if (sqlException == null)
				{
					throw;
				}
				// The driver's message is wrapped in an XPathException with code SXSQ0004 and the
				// evaluation context.
				throw new net.sf.saxon.trans.XPathException(new global::java.lang.StringBuilder().append("sql:insert() failed: ").append(SQLInsertFn.Method_java_sql_SQLException_getMessage(sqlException)).toString(), "SXSQ0004", context);
			}
			// The function's only effect is the insert, so it always returns the empty sequence.
			return global::net.sf.saxon.value.EmptySequence.getInstance();
		}

		/// <summary>
		/// Accepts dot-separated parts, each being a run of letters, digits, "_" or "$", or a
		/// double-quoted or backquoted name with the quote doubled inside and no backslash. For
		/// example, sales.orders and "my table" pass, but orders;drop fails on the semicolon. A
		/// null name skips the check.
		/// </summary>
		private static void checkIdentifier(string name, net.sf.saxon.expr.XPathContext context)
		{
			if (name != null && !global::System.Text.RegularExpressions.Regex.IsMatch(name, @"^(?:[\p{L}\p{Nd}_$]+|""(?:[^""\\]|"""")+""|`(?:[^`\\]|``)+`)(?:\.(?:[\p{L}\p{Nd}_$]+|""(?:[^""\\]|"""")+""|`(?:[^`\\]|``)+`))*\z"))
			{
				throw new net.sf.saxon.trans.XPathException(new global::java.lang.StringBuilder().append("sql:insert() failed: invalid table or column name ").append(name).toString(), "SXSQ0004", context);
			}
		}

		/// <summary>
		/// Binds Connection.prepareStatement by name on the first call and caches the handle in a
		/// static field. Later calls reuse it.
		/// </summary>
		internal static object Method_java_sql_Connection_prepareStatement(object connection, string sql)
		{
			if ((object)SQLInsertFn.Method_java_sql_Connection_prepareStatement_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_Connection_prepareStatement_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_Connection_prepareStatement_cs_lateguard.Invoke(connection, sql);
		}

		/// <summary>
		/// Creates one caller identity on first use. It is shared by every dynamic lookup in this
		/// class and by Class.forName in call.
		/// </summary>
		internal static ikvm.@internal.CallerID GetCallerID()
		{
			if ((object)SQLInsertFn.callerID == null)
			{
				SQLInsertFn.callerID = new SQLInsertFn.CallerIDImpl();
			}
			return SQLInsertFn.callerID;
		}

		/// <summary>
		/// Lazily bound wrapper that returns the parameter metadata used to choose each value's
		/// target class.
		/// </summary>
		internal static object Method_java_sql_PreparedStatement_getParameterMetaData(object statement)
		{
			if ((object)SQLInsertFn.Method_java_sql_PreparedStatement_getParameterMetaData_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_PreparedStatement_getParameterMetaData_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, object>>(9, "java.sql.PreparedStatement", "getParameterMetaData", "()Ljava.sql.ParameterMetaData;", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_PreparedStatement_getParameterMetaData_cs_lateguard.Invoke(statement);
		}

		/// <summary>
		/// Resolves the SQLException class once. The catch blocks use it to recognise SQL errors
		/// without a compile-time reference to that type.
		/// </summary>
		internal static global::java.lang.Class Field_java_sql_SQLException_Dynamic()
		{
			if ((object)SQLInsertFn.Field_java_sql_SQLException_Dynamic_cs_lateguard == null)
			{
				SQLInsertFn.Field_java_sql_SQLException_Dynamic_cs_lateguard = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Field_java_sql_SQLException_Dynamic_cs_lateguard;
		}

		/// <summary>
		/// Lazily bound wrapper that returns the fully qualified Java class name the driver expects
		/// at a 1-based index.
		/// </summary>
		internal static string Method_java_sql_ParameterMetaData_getParameterClassName(object metaData, int index)
		{
			if ((object)SQLInsertFn.Method_java_sql_ParameterMetaData_getParameterClassName_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_ParameterMetaData_getParameterClassName_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, int, string>>(9, "java.sql.ParameterMetaData", "getParameterClassName", "(I)Ljava.lang.String;", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_ParameterMetaData_getParameterClassName_cs_lateguard.Invoke(metaData, index);
		}

		/// <summary>
		/// Binds the static java.sql.Date.valueOf, so, unlike the instance wrappers, it takes no
		/// receiver.
		/// </summary>
		internal static object Method_java_sql_Date_valueOf(string value)
		{
			if ((object)SQLInsertFn.Method_java_sql_Date_valueOf_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_Date_valueOf_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, object>>(6, "java.sql.Date", "valueOf", "(Ljava.lang.String;)Ljava.sql.Date;", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_Date_valueOf_cs_lateguard.Invoke(value);
		}

		/// <summary>
		/// Lazily bound wrapper that binds one value at a 1-based index and leaves the SQL type to
		/// the driver.
		/// </summary>
		internal static void Method_java_sql_PreparedStatement_setObject(object statement, int index, object value)
		{
			if ((object)SQLInsertFn.Method_java_sql_PreparedStatement_setObject_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_PreparedStatement_setObject_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object, int, object>>(9, "java.sql.PreparedStatement", "setObject", "(ILjava.lang.Object;)V", SQLInsertFn.GetCallerID());
			}
			SQLInsertFn.Method_java_sql_PreparedStatement_setObject_cs_lateguard.Invoke(statement, index, value);
		}

		/// <summary>
		/// Lazily bound wrapper that runs the prepared insert and returns the driver's row count.
		/// </summary>
		internal static int Method_java_sql_PreparedStatement_executeUpdate(object statement)
		{
			if ((object)SQLInsertFn.Method_java_sql_PreparedStatement_executeUpdate_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_PreparedStatement_executeUpdate_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, int>>(9, "java.sql.PreparedStatement", "executeUpdate", "()I", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_PreparedStatement_executeUpdate_cs_lateguard.Invoke(statement);
		}

		/// <summary>
		/// Lazily bound wrapper that reports whether the connection commits each statement by
		/// itself.
		/// </summary>
		internal static bool Method_java_sql_Connection_getAutoCommit(object connection)
		{
			if ((object)SQLInsertFn.Method_java_sql_Connection_getAutoCommit_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_Connection_getAutoCommit_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, bool>>(9, "java.sql.Connection", "getAutoCommit", "()Z", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_Connection_getAutoCommit_cs_lateguard.Invoke(connection);
		}

		/// <summary>
		/// Lazily bound wrapper for an explicit commit, reached only when auto-commit is off.
		/// </summary>
		internal static void Method_java_sql_Connection_commit(object connection)
		{
			if ((object)SQLInsertFn.Method_java_sql_Connection_commit_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_Connection_commit_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object>>(9, "java.sql.Connection", "commit", "()V", SQLInsertFn.GetCallerID());
			}
			SQLInsertFn.Method_java_sql_Connection_commit_cs_lateguard.Invoke(connection);
		}

		/// <summary>
		/// Lazily bound wrapper for closing the statement. It is called from the finally block in
		/// call.
		/// </summary>
		internal static void Method_java_sql_PreparedStatement_close(object statement)
		{
			if ((object)SQLInsertFn.Method_java_sql_PreparedStatement_close_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_PreparedStatement_close_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object>>(9, "java.sql.PreparedStatement", "close", "()V", SQLInsertFn.GetCallerID());
			}
			SQLInsertFn.Method_java_sql_PreparedStatement_close_cs_lateguard.Invoke(statement);
		}

		/// <summary>
		/// Lazily bound wrapper that reads the message copied into the SXSQ0004 error text.
		/// </summary>
		internal static string Method_java_sql_SQLException_getMessage(object exception)
		{
			if ((object)SQLInsertFn.Method_java_sql_SQLException_getMessage_cs_lateguard == null)
			{
				SQLInsertFn.Method_java_sql_SQLException_getMessage_cs_lateguard = ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string>>(5, "java.sql.SQLException", "getMessage", "()Ljava.lang.String;", SQLInsertFn.GetCallerID());
			}
			return SQLInsertFn.Method_java_sql_SQLException_getMessage_cs_lateguard.Invoke(exception);
		}

		/// <summary>
		/// Each *_lateguard field caches one resolved member. It is null until its wrapper first
		/// runs.
		/// </summary>
		internal static IKVM.Runtime.MH<object, string, object> Method_java_sql_Connection_prepareStatement_cs_lateguard;

		[SpecialName]
		private static ikvm.@internal.CallerID callerID;

		internal static IKVM.Runtime.MH<object, object> Method_java_sql_PreparedStatement_getParameterMetaData_cs_lateguard;

		internal static global::java.lang.Class Field_java_sql_SQLException_Dynamic_cs_lateguard;

		internal static IKVM.Runtime.MH<object, int, string> Method_java_sql_ParameterMetaData_getParameterClassName_cs_lateguard;

		internal static IKVM.Runtime.MH<string, object> Method_java_sql_Date_valueOf_cs_lateguard;

		internal static IKVM.Runtime.MHV<object, int, object> Method_java_sql_PreparedStatement_setObject_cs_lateguard;

		internal static IKVM.Runtime.MH<object, int> Method_java_sql_PreparedStatement_executeUpdate_cs_lateguard;

		internal static IKVM.Runtime.MH<object, bool> Method_java_sql_Connection_getAutoCommit_cs_lateguard;

		internal static IKVM.Runtime.MHV<object> Method_java_sql_Connection_commit_cs_lateguard;

		internal static IKVM.Runtime.MHV<object> Method_java_sql_PreparedStatement_close_cs_lateguard;

		internal static IKVM.Runtime.MH<object, string> Method_java_sql_SQLException_getMessage_cs_lateguard;

		/// <summary>
		/// Empty subclass whose single instance marks lookups as coming from this class.
		/// </summary>
		private sealed class CallerIDImpl : ikvm.@internal.CallerID
		{
			internal CallerIDImpl()
			{
			}
		}
	}
}
#pragma warning restore 1591
