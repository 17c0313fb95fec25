/*
 * Implements an XPath extension function that deletes rows from a table over the JDBC connection
 * passed as the first argument. It builds a DELETE statement from the table name and an optional
 * WHERE text, prepares it, runs executeUpdate, closes the prepared statement and returns the empty
 * sequence. The JDBC methods and the SQLException class are resolved by name through
 * ByteCodeHelper on first use and cached in static fields that share one CallerIdImpl. An
 * SQLException raised while preparing, executing or closing becomes an XPathException with code
 * SXSQ0004, and other exceptions propagate.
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
	public class SQLDeleteFn : SystemFunction
	{
		internal static MH<object, string, object> prepareStatementHandle;

		[System.Runtime.CompilerServices.SpecialName]
		private static ikvm.@internal.CallerID callerID;

		internal static MH<object, int> executeUpdateHandle;

		internal static MHV<object> closeHandle;

		internal static java.lang.Class sqlExceptionClass;

		internal static MH<object, string> getMessageHandle;

		public SQLDeleteFn()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			// Only the first item of each string argument is read, and the table and where text
			// are placed into the SQL as given.
			string table = arguments[1].head().getStringValue();
			string where = arguments[2].head().getStringValue();
			string sql = new java.lang.StringBuilder().append("DELETE FROM ").append(table).toString();
			// An empty where string leaves out the clause, so the whole table is targeted. For
			// example, table "t" with where "id=3" gives "DELETE FROM t WHERE id=3", while an
			// empty where gives "DELETE FROM t".
			if (!java.lang.String.instancehelper_equals(where, ""))
			{
				sql = new java.lang.StringBuilder().append(sql).append(" WHERE ").append(where).toString();
			}

			try
			{
				object statement = prepareStatement(connection, sql);
				System.Exception primary = null;
				try
				{
					executeUpdate(statement);
				}
				catch (System.Exception ex)
				{
					// Recording the failure lets the finally block decide whether a close error
					// should be thrown or attached as suppressed.
					primary = ByteCodeHelper.MapException<System.Exception>(ex, ByteCodeHelper.MapFlags.None);
					throw java.lang.Throwable.unmap(primary);
				}
				finally
				{
					// Follows the try-with-resources pattern. After a successful update, a close
					// failure propagates. After a failed update, the close failure is added as
					// suppressed to the primary exception, so the original error is the one that
					// surfaces.
					if (statement != null)
					{
						if (primary == null)
						{
							closeStatement(statement);
						}
						else
						{
							try
							{
								closeStatement(statement);
							}
							catch (System.Exception closeException)
							{
								java.lang.Throwable.instancehelper_addSuppressed(primary, ByteCodeHelper.MapException<System.Exception>(closeException, ByteCodeHelper.MapFlags.None));
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// DynamicMapException yields null when the caught exception is not an
				// SQLException, and in that case it is rethrown unchanged.
				System.Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, getSqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}

				string message = new java.lang.StringBuilder().append("sql:delete() failed: ").append(getSqlExceptionMessage(sqlException)).toString();
				java.lang.Throwable.suppressFillInStackTrace();
				throw new XPathException(message, "SXSQ0004", context);
			}

			return EmptySequence.getInstance();
		}

		/// <summary>
		/// The handle is looked up on the first call, stored in prepareStatementHandle and reused
		/// on later calls; the other helpers below follow the same pattern.
		/// </summary>
		internal static object prepareStatement(object connection, string sql)
		{
			if (prepareStatementHandle == null)
			{
				prepareStatementHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", getCallerID());
			}

			return prepareStatementHandle.Invoke(connection, sql);
		}

		/// <summary>
		/// All member and class lookups in this class pass the same CallerIdImpl, created on first
		/// request.
		/// </summary>
		internal static ikvm.@internal.CallerID getCallerID()
		{
			if (callerID == null)
			{
				callerID = new SQLDeleteFn.CallerIdImpl();
			}

			return callerID;
		}

		internal static int executeUpdate(object statement)
		{
			if (executeUpdateHandle == null)
			{
				executeUpdateHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int>>(9, "java.sql.PreparedStatement", "executeUpdate", "()I", getCallerID());
			}

			// The update count returned here is discarded by call.
			return executeUpdateHandle.Invoke(statement);
		}

		internal static void closeStatement(object statement)
		{
			if (closeHandle == null)
			{
				closeHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object>>(9, "java.sql.PreparedStatement", "close", "()V", getCallerID());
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
