/*
 * Implements an XPath extension function that builds a SELECT statement from a table or view name,
 * a sequence of column names and an optional WHERE condition. It runs the statement over a JDBC
 * connection and returns the rows as a sequence. The JDBC calls are reached through IKVM dynamic
 * member lookups kept in static fields, and each helper binds its handle the first time it runs
 * while its field is null. Control passes from call through prepareStatement, executeQuery and the
 * shared row conversion in SQLFunctionSet, then to an optional commit. Once a statement has been
 * prepared, the finally block tries to close it.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.sql
{
	public class SQLQueryFn : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(34)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SQLQueryFn()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>" +
			";")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 179, 106, 110, 134, 105, 107, 144, 99, 101, 175, 163, 103, 141, 99, 127, 
			0, 100, 141, 106, 99, 130, 115, 114, 244, 70, byte.MaxValue, 14, 70, 248, 77, 132, 
			159, 2, 34, 97, 249, 42, 98, byte.MaxValue, 62, 81, 132, 159, 2, 34, 97, 232, 
			49, 137, 137, 104, 134, 223, 2, 132, 159, 2, 34, 97, 231, 60, 132, 159, 
			2, 34, 225, 57, 103, 98, 159, 18, 132, 159, 2, 34, 97
		})]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			// Only the first item of the second argument is used as the table or view name.
			string tableOrView = arguments[1].head().getStringValue();
			ArrayList list = new ArrayList();
			// Each item of the third argument becomes a column name, kept in the order the
			// sequence supplies it.
			SequenceIterator columns = arguments[2].iterate();
			while (true)
			{
				Item item;
				if ((item = columns.next()) == null)
				{
					break;
				}
				list.add(item.getStringValue());
			}
			// Selection stays null when only three arguments are passed. An empty string is
			// handled the same way further down, so neither one adds a WHERE clause.
			string selection = null;
			if (arguments.Length >= 4)
			{
				selection = arguments[3].head().getStringValue();
			}
			object preparedStatement = null;
			try
			{
				java.lang.StringBuilder sb = new java.lang.StringBuilder();
				sb.append("SELECT ");
				// first is 1 until the first column is written, so a comma goes before every
				// column except the first. For columns a and b, table t and selection x > 1, the
				// text becomes SELECT a, b FROM t WHERE x > 1.
				int first = 1;
				Iterator iterator = list.iterator();
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					string column = (string)iterator.next();
					if (first == 0)
					{
						sb.append(", ");
					}
					sb.append(column);
					first = 0;
				}
				sb.append(" FROM ").append(tableOrView);
				if (selection != null && !"".Equals(selection))
				{
					sb.append(" WHERE ").append(selection);
				}
				// Failures during preparation get their own handler so that the message can
				// include the generated SQL text in braces, which the outer handler does not add.
				try
				{
					string sql = sb.toString();
					preparedStatement = prepareStatement(connection, sql);
				}
				catch (Exception ex)
				{
					// Only exceptions that map to java.sql.SQLException are converted into an
					// XPathException with code SXSQ0004. Anything else is rethrown as it was.
					Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, sqlExceptionClass());
					if (sqlException == null)
					{
						throw;
					}
					string message = "sql:query failed: " + getMessage(sqlException) + " Failed to prepare query {" + sb.toString() + '}';
					string errorCode = "SXSQ0004";
					throw new XPathException(message, errorCode, context);
				}
				object resultSet = executeQuery(preparedStatement);
				// The result set is turned into a list of items before any commit, so the rows are
				// already in hand when the transaction ends.
				List rows = SQLFunctionSet.sqlQueryResult(resultSet);
				// If the connection has auto-commit off, the commit here ends the transaction
				// opened by the read.
				if (!getAutoCommit(connection))
				{
					commit(connection);
				}
				return SequenceExtent.makeSequenceExtent(rows);
			}
			catch (Exception ex)
			{
				// The XPathException raised by the preparation handler also reaches this handler.
				// It does not map to SQLException, so it is rethrown as is and not wrapped a
				// second time.
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, sqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				string message = "sql:query() failed: " + getMessage(sqlException);
				string errorCode = "SXSQ0004";
				throw new XPathException(message, errorCode, context);
			}
			finally
			{
				// preparedStatement is still null if building or preparing the SQL failed, and
				// then there is nothing to close.
				if (preparedStatement != null)
				{
					try
					{
						closeStatement(preparedStatement);
					}
					catch (Exception closeException)
					{
						// A SQLException from close is dropped so that it does not replace the
						// returned rows or an exception that is already propagating. Other
						// exceptions are rethrown.
						if (ByteCodeHelper.DynamicMapException(closeException, ByteCodeHelper.MapFlags.Unused, sqlExceptionClass()) == null)
						{
							throw;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Binds Connection.prepareStatement(String) on first use and caches the handle. The other
		/// JDBC helpers below follow the same pattern, each with its own field.
		/// </summary>
		internal static object prepareStatement(object connection, string sql)
		{
			if (SQLQueryFn.prepareStatementHandle == null)
			{
				SQLQueryFn.prepareStatementHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", callerID());
			}
			return SQLQueryFn.prepareStatementHandle.Invoke(connection, sql);
		}
		
		/// <summary>
		/// Supplies the caller identity passed to every dynamic lookup in this class. It is created
		/// on the first request and reused afterwards.
		/// </summary>
		internal static CallerID callerID()
		{
			if (SQLQueryFn.callerIDInstance == null)
			{
				SQLQueryFn.callerIDInstance = new SQLQueryFn.CallerIDImpl();
			}
			return SQLQueryFn.callerIDInstance;
		}
		
		/// <summary>
		/// Resolves java.sql.SQLException as a class object for the exception mapping in call, and
		/// caches it after the first resolution.
		/// </summary>
		internal static java.lang.Class sqlExceptionClass()
		{
			if (SQLQueryFn.sqlExceptionClassLiteral == null)
			{
				SQLQueryFn.sqlExceptionClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", callerID());
			}
			return SQLQueryFn.sqlExceptionClassLiteral;
		}
		
		internal static void closeStatement(object statement)
		{
			if (SQLQueryFn.closeHandle == null)
			{
				SQLQueryFn.closeHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.PreparedStatement", "close", "()V", callerID());
			}
			SQLQueryFn.closeHandle.Invoke(statement);
		}
		
		internal static string getMessage(object exception)
		{
			if (SQLQueryFn.getMessageHandle == null)
			{
				SQLQueryFn.getMessageHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string>>(5, "java.sql.SQLException", "getMessage", "()Ljava.lang.String;", callerID());
			}
			return SQLQueryFn.getMessageHandle.Invoke(exception);
		}
		
		internal static object executeQuery(object statement)
		{
			if (SQLQueryFn.executeQueryHandle == null)
			{
				SQLQueryFn.executeQueryHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(9, "java.sql.PreparedStatement", "executeQuery", "()Ljava.sql.ResultSet;", callerID());
			}
			return SQLQueryFn.executeQueryHandle.Invoke(statement);
		}
		
		internal static bool getAutoCommit(object connection)
		{
			if (SQLQueryFn.getAutoCommitHandle == null)
			{
				SQLQueryFn.getAutoCommitHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, bool>>(9, "java.sql.Connection", "getAutoCommit", "()Z", callerID());
			}
			return SQLQueryFn.getAutoCommitHandle.Invoke(connection);
		}
		
		internal static void commit(object connection)
		{
			if (SQLQueryFn.commitHandle == null)
			{
				SQLQueryFn.commitHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.Connection", "commit", "()V", callerID());
			}
			SQLQueryFn.commitHandle.Invoke(connection);
		}
		
		/// <summary>
		/// Each cached handle is null until its helper method first runs, and is reused on later
		/// calls.
		/// </summary>
		internal static MH<object, string, object> prepareStatementHandle;

		
		[SpecialName]
		private static CallerID callerIDInstance;

		private sealed class CallerIDImpl : CallerID
		{
			internal CallerIDImpl()
			{
			}
		}

		
		internal static java.lang.Class sqlExceptionClassLiteral;

		
		internal static MHV<object> closeHandle;

		
		internal static MH<object, string> getMessageHandle;

		
		internal static MH<object, object> executeQueryHandle;

		
		internal static MH<object, bool> getAutoCommitHandle;

		
		internal static MHV<object> commitHandle;
	}
}
