/*
 * Prepares a SQL statement on a JDBC connection and returns a function item that runs it for its
 * side effects. The function item's arity equals the statement's placeholder count, and its
 * declared result type is the empty sequence. Each invocation goes through
 * PreparedStatementCallable to ExecutePreparedStatement, which binds the arguments to the same
 * PreparedStatement and calls execute, discarding its boolean result. JDBC members are looked up
 * by name at run time on first use and cached in static fields. SQL failures become
 * XPathException, while other exceptions propagate unchanged.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.sql
{
	#region SQLPreparedStatementFn
	public class SQLPreparedStatementFn : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// Lazily filled caches for the bound Java classes and methods; each getter below checks
		/// its own field for null and fills it.
		/// </summary>
		private static MH<object, string, object> prepareStatementMethod;
		private static ikvm.@internal.CallerID callerId;
		private static java.lang.Class sqlExceptionClass;
		private static MH<object, string> getMessageMethod;
		private static MH<object, object> getParameterMetaDataMethod;
		private static MH<object, int> getParameterCountMethod;
		private static java.lang.Class preparedStatementClass;
		private static MH<object, bool> executeMethod;

		public SQLPreparedStatementFn()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// The connection comes from the first argument, and the SQL text from the first item
			// of the second argument.
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			string query = arguments[1].head().getStringValue();

			object sqlStatement;
			try
			{
				sqlStatement = PrepareStatement(connection, query);
			}
			catch (Exception ex)
			{
				// Non-null only when ex is a java.sql.SQLException; any other failure is rethrown
				// unchanged.
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				// Reported under SXSQ0004 with the driver message and the statement text in
				// braces.
				throw new net.sf.saxon.trans.XPathException("sql:prepared-statement() failed: " + GetMessage(sqlException) + " Failed to prepare statement {" + query + '}', "SXSQ0004", context);
			}

			net.sf.saxon.functions.CallableFunction result;
			try
			{
				net.sf.saxon.expr.Callable function = new PreparedStatementCallable(sqlStatement);
				// Example: an INSERT with three placeholders yields parameterCount 3 and a
				// function item of arity 3. With no placeholders the array is empty and the
				// function takes no arguments.
				object parameters = GetParameterMetaData(sqlStatement);
				int parameterCount = GetParameterCount(parameters);
				net.sf.saxon.value.SequenceType[] argumentTypes = new net.sf.saxon.value.SequenceType[parameterCount];
				SQLFunctionSet.supplyParameters(parameters, argumentTypes);
				// The declared result is the empty sequence, matching what
				// ExecutePreparedStatement returns after success.
				net.sf.saxon.type.SpecificFunctionType type = new net.sf.saxon.type.SpecificFunctionType(argumentTypes, net.sf.saxon.value.SequenceType.EMPTY_SEQUENCE);
				result = new net.sf.saxon.functions.CallableFunction(parameterCount, function, type);
			}
			catch (Exception ex)
			{
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				throw new net.sf.saxon.trans.XPathException("sql:prepared-statement() failed: " + GetMessage(sqlException), "SXSQ0004", context);
			}
			return result;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private static net.sf.saxon.om.Sequence ExecutePreparedStatement(object statement, net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			if (statement != null)
			{
				// Skipped for null; otherwise checks that the statement is a
				// java.sql.PreparedStatement.
				ByteCodeHelper.DynamicCast(statement, PreparedStatementClass());
			}
			// Argument i goes to JDBC index i + 1. Because the statement is shared across calls,
			// each call overwrites earlier values at those indexes.
			for (int i = 0; i < arguments.Length; i++)
			{
				SQLFunctionSet.setSqlStatementParam(statement, i + 1, arguments[i], context);
			}
			try
			{
				// execute's boolean, which tells whether a result set was produced, is ignored, so
				// success always yields an empty sequence.
				Execute(statement);
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
			catch (Exception ex)
			{
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, SqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				string msg = "Failure executing prepared SQL statement";
				// Wraps the SQLException as the cause, without an error code or context.
				throw new net.sf.saxon.trans.XPathException(msg, sqlException);
			}
		}

		internal static object PrepareStatement(object connection, string query)
		{
			if (prepareStatementMethod == null)
			{
				// prepareStatement(String) is resolved by name and JVM descriptor once, then
				// reused.
				prepareStatementMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", GetCallerId());
			}
			return prepareStatementMethod.Invoke(connection, query);
		}

		/// <summary>
		/// Shared by every lookup in this class so all bindings use the same caller identity.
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

		internal static bool Execute(object statement)
		{
			if (executeMethod == null)
			{
				// Binds PreparedStatement.execute(), whose descriptor ()Z marks a boolean return.
				executeMethod = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, bool>>(9, "java.sql.PreparedStatement", "execute", "()Z", GetCallerId());
			}
			return executeMethod.Invoke(statement);
		}

		private sealed class CallerIdImpl : ikvm.@internal.CallerID
		{
			internal CallerIdImpl()
			{
			}
		}

		/// <summary>
		/// Captures the statement prepared in call; the function item forwards every invocation to
		/// ExecutePreparedStatement with it.
		/// </summary>
		private sealed class PreparedStatementCallable : net.sf.saxon.expr.Callable
		{
			private readonly object statement;

			internal PreparedStatementCallable(object statement)
			{
				this.statement = statement;
			}

			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return ExecutePreparedStatement(statement, context, arguments);
			}
		}
	}
	#endregion
}
