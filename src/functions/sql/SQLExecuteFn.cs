/*
 * Implements an XPath extension function that runs a SQL statement on the JDBC connection given as
 * the first argument and returns the empty sequence. The text "COMMIT WORK" or "ROLLBACK WORK" is
 * matched exactly and becomes a commit or rollback on the connection. Any other text is passed to
 * execute on a newly created Statement, which is then closed. Each JDBC member and the
 * SQLException class are looked up by name on first use and cached in static fields sharing one
 * CallerIdImpl. SQLExceptions are turned into XPathExceptions that carry the context, and other
 * exceptions propagate.
 */
using IKVM.Attributes;
using IKVM.Runtime;

using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.trans;
using net.sf.saxon.value;

using Sequence = net.sf.saxon.om.Sequence;


namespace com.weldelia.functions.sql
{
	public class SQLExecuteFn : SystemFunction
	{
		internal static MHV<object> commitHandle;

		[System.Runtime.CompilerServices.SpecialName]
		private static ikvm.@internal.CallerID callerID;

		internal static MHV<object> rollbackHandle;

		internal static MH<object, object> createStatementHandle;

		internal static MH<object, string, bool> executeHandle;

		internal static MHV<object> closeHandle;

		internal static java.lang.Class sqlExceptionClass;

		internal static MH<object, string> getMessageHandle;

		public SQLExecuteFn()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			// Only the first item of the second argument is used as the statement text.
			string text = arguments[1].head().getStringValue();
			try
			{
				// The match is exact and case-sensitive, so text such as "commit work" or "COMMIT"
				// is sent to execute as ordinary SQL.
				if (java.lang.String.instancehelper_equals("COMMIT WORK", text))
				{
					commit(connection);
				}
				else if (java.lang.String.instancehelper_equals("ROLLBACK WORK", text))
				{
					rollback(connection);
				}
				else
				{
					object statement = createStatement(connection);
					execute(statement, text);
					// The statement is closed only after execute returns, and the boolean that
					// execute returns is not used.
					closeStatement(statement);
				}
			}
			catch (System.Exception ex)
			{
				System.Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, getSqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}

				// Unlike sql:delete, no error code is given here; the context is attached
				// afterwards through setXPathContext.
				XPathException failure = new XPathException(new java.lang.StringBuilder().append("sql:execute() failed: ").append(getSqlExceptionMessage(sqlException)).toString());
				failure.setXPathContext(context);
				throw java.lang.Throwable.unmap(failure);
			}

			return EmptySequence.getInstance();
		}

		internal static void commit(object connection)
		{
			if (commitHandle == null)
			{
				commitHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.Connection", "commit", "()V", getCallerID());
			}

			commitHandle.Invoke(connection);
		}

		/// <summary>
		/// Every lookup in this class uses this one lazily created CallerIdImpl.
		/// </summary>
		internal static ikvm.@internal.CallerID getCallerID()
		{
			if (callerID == null)
			{
				callerID = new SQLExecuteFn.CallerIdImpl();
			}

			return callerID;
		}

		/// <summary>
		/// Commit and rollback act on the connection itself, so they apply to whatever work is
		/// pending on it rather than to a single statement.
		/// </summary>
		internal static void rollback(object connection)
		{
			if (rollbackHandle == null)
			{
				rollbackHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.Connection", "rollback", "()V", getCallerID());
			}

			rollbackHandle.Invoke(connection);
		}

		internal static object createStatement(object connection)
		{
			if (createStatementHandle == null)
			{
				createStatementHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(9, "java.sql.Connection", "createStatement", "()Ljava.sql.Statement;", getCallerID());
			}

			return createStatementHandle.Invoke(connection);
		}

		/// <summary>
		/// The JDBC execute result is true when the statement produced a result set.
		/// </summary>
		internal static bool execute(object statement, string sql)
		{
			if (executeHandle == null)
			{
				executeHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string, bool>>(9, "java.sql.Statement", "execute", "(Ljava.lang.String;)Z", getCallerID());
			}

			return executeHandle.Invoke(statement, sql);
		}

		internal static void closeStatement(object statement)
		{
			if (closeHandle == null)
			{
				closeHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.Statement", "close", "()V", getCallerID());
			}

			closeHandle.Invoke(statement);
		}

		internal static java.lang.Class getSqlExceptionClass()
		{
			if (sqlExceptionClass == null)
			{
				sqlExceptionClass = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", getCallerID());
			}

			return sqlExceptionClass;
		}

		internal static string getSqlExceptionMessage(object exception)
		{
			if (getMessageHandle == null)
			{
				getMessageHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string>>(5, "java.sql.SQLException", "getMessage", "()Ljava.lang.String;", getCallerID());
			}

			return getMessageHandle.Invoke(exception);
		}

		private sealed class CallerIdImpl : ikvm.@internal.CallerID
		{
			internal CallerIdImpl()
			{
			}
		}
	}
}
