/*
 * Exposes a SQL prepared query to XPath. The call method prepares the query string on a JDBC
 * connection once and returns a function item whose arity matches the statement's placeholder
 * count. Each later call of that function item goes through PreparedQueryCallable to
 * ExecutePreparedQuery. That method binds the arguments to the same PreparedStatement, runs
 * executeQuery and turns the result set into a sequence of maps. JDBC classes and methods are
 * looked up by name at run time on first use and cached in static fields, and SQL failures are
 * reported as XPathException while other exceptions pass through unchanged.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.sql
{
	#region SQLPreparedQueryFn
	public class SQLPreparedQueryFn : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// Cached handles for the Java members and classes; each stays null until the helper method
		/// that owns it runs for the first time.
		/// </summary>
		private static MH<object, string, object> prepareStatementMethod;
		private static ikvm.@internal.CallerID callerId;
		private static java.lang.Class sqlExceptionClass;
		private static MH<object, string> getMessageMethod;
		private static MH<object, object> getParameterMetaDataMethod;
		private static MH<object, int> getParameterCountMethod;
		private static java.lang.Class preparedStatementClass;
		private static MH<object, object> executeQueryMethod;

		public SQLPreparedQueryFn()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// arguments[0] must resolve to a connection; the SQL text comes from the first item of
			// arguments[1] only.
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			string query = arguments[1].head().getStringValue();

			object sqlStatement;
			try
			{
				sqlStatement = PrepareStatement(connection, query);
			}
			catch (Exception ex)
			{
				// DynamicMapException yields the exception as a java.sql.SQLException when it is
				// one and null otherwise, so only SQL failures are rewritten and anything else is
				// rethrown as is.
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				// The message carries the driver's text and the query in braces, under error code
				// SXSQ0004.
				throw new net.sf.saxon.trans.XPathException("sql:prepared-query() failed: " + GetMessage(sqlException) + " Failed to prepare query {" + query + "}", "SXSQ0004", context);
			}

			net.sf.saxon.functions.CallableFunction result;
			try
			{
				net.sf.saxon.expr.Callable function = new PreparedQueryCallable(sqlStatement);
				// The metadata drives the signature: a query with two ? placeholders gives
				// parameterCount 2, two argument types filled by supplyParameters, and a function
				// item of arity 2 that returns a sequence of maps.
				object parameters = GetParameterMetaData(sqlStatement);
				int parameterCount = GetParameterCount(parameters);
				net.sf.saxon.value.SequenceType[] argumentTypes = new net.sf.saxon.value.SequenceType[parameterCount];
				SQLFunctionSet.supplyParameters(parameters, argumentTypes);
				net.sf.saxon.type.SpecificFunctionType type = new net.sf.saxon.type.SpecificFunctionType(argumentTypes, net.sf.saxon.ma.map.MapType.SEQUENCE_OF_MAPS);
				result = new net.sf.saxon.functions.CallableFunction(parameterCount, function, type);
			}
			catch (Exception ex)
			{
				// Metadata lookups can also raise SQLException, which gets the same code but no
				// query text.
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				throw new net.sf.saxon.trans.XPathException("sql:prepared-query() failed: " + GetMessage(sqlException), "SXSQ0004", context);
			}
			return result;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private static net.sf.saxon.om.Sequence ExecutePreparedQuery(object statement, net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// A null statement skips the type check; otherwise the cast confirms it is a
			// java.sql.PreparedStatement before any parameter is bound.
			if (statement != null)
			{
				ByteCodeHelper.DynamicCast(statement, PreparedStatementClass());
			}
			// JDBC parameter indexes start at 1, so arguments[0] binds to index 1. Every call
			// reuses the one statement, so values bound here replace those from the previous call
			// at the same indexes.
			for (int i = 0; i < arguments.Length; i++)
			{
				SQLFunctionSet.setSqlStatementParam(statement, i + 1, arguments[i], context);
			}
			try
			{
				object javaResultSet = ExecuteQuery(statement);
				return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(SQLFunctionSet.sqlQueryResult(javaResultSet));
			}
			catch (Exception ex)
			{
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				string msg = "Failure executing prepared SQL query";
				// Execution failures keep the SQLException as the cause but carry no error code or
				// context, unlike the errors raised in call.
				throw new net.sf.saxon.trans.XPathException(msg, sqlException);
			}
		}

		internal static object PrepareStatement(object connection, string query)
		{
			if (prepareStatementMethod == null)
			{
				// Connection.prepareStatement(String) is resolved by name and JVM descriptor on
				// the first call; later calls reuse the cached handle.
				prepareStatementMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", GetCallerId());
			}
			return prepareStatementMethod.Invoke(connection, query);
		}

		/// <summary>
		/// Caller identity passed to every dynamic lookup in this class; created on first use and
		/// then shared by all helpers.
		/// </summary>
		internal static ikvm.@internal.CallerID GetCallerId()
		{
			if (callerId == null)
			{
				callerId = new CallerIdImpl();
			}
			return callerId;
		}

		internal static java.lang.Class SqlExceptionClass()
		{
			if (sqlExceptionClass == null)
			{
				sqlExceptionClass = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", GetCallerId());
			}
			return sqlExceptionClass;
		}

		internal static string GetMessage(object sqlException)
		{
			if (getMessageMethod == null)
			{
				getMessageMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string>>(5, "java.sql.SQLException", "getMessage", "()Ljava.lang.String;", GetCallerId());
			}
			return getMessageMethod.Invoke(sqlException);
		}

		internal static object GetParameterMetaData(object statement)
		{
			if (getParameterMetaDataMethod == null)
			{
				getParameterMetaDataMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(9, "java.sql.PreparedStatement", "getParameterMetaData", "()Ljava.sql.ParameterMetaData;", GetCallerId());
			}
			return getParameterMetaDataMethod.Invoke(statement);
		}

		internal static int GetParameterCount(object parameters)
		{
			if (getParameterCountMethod == null)
			{
				getParameterCountMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int>>(9, "java.sql.ParameterMetaData", "getParameterCount", "()I", GetCallerId());
			}
			return getParameterCountMethod.Invoke(parameters);
		}

		internal static java.lang.Class PreparedStatementClass()
		{
			if (preparedStatementClass == null)
			{
				preparedStatementClass = ByteCodeHelper.DynamicClassLiteral("java.sql.PreparedStatement", GetCallerId());
			}
			return preparedStatementClass;
		}

		internal static object ExecuteQuery(object statement)
		{
			if (executeQueryMethod == null)
			{
				executeQueryMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(9, "java.sql.PreparedStatement", "executeQuery", "()Ljava.sql.ResultSet;", GetCallerId());
			}
			return executeQueryMethod.Invoke(statement);
		}

		/// <summary>
		/// Has no members of its own; GetCallerId creates and caches an instance of it.
		/// </summary>
		private sealed class CallerIdImpl : ikvm.@internal.CallerID
		{
			internal CallerIdImpl()
			{
			}
		}

		/// <summary>
		/// Holds the statement prepared in call for the returned function item; each invocation
		/// delegates to ExecutePreparedQuery with that same statement.
		/// </summary>
		private sealed class PreparedQueryCallable : net.sf.saxon.expr.Callable
		{
			private readonly object statement;

			internal PreparedQueryCallable(object statement)
			{
				this.statement = statement;
			}

			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return ExecutePreparedQuery(statement, context, arguments);
			}
		}
	}
	#endregion
}
