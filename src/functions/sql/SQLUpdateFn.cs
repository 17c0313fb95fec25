/*
 * Runs a SQL UPDATE over a connection taken from the first argument, setting the columns named by
 * a map's keys to that map's values and returning an empty sequence. The statement text is built
 * with one "?" placeholder per map entry. The values are then bound through a prepared statement,
 * whose parameter metadata decides how each XPath atomic value becomes a Java object. JDBC members
 * are reached through handles that are looked up by class, name and descriptor on first use and
 * cached in static fields, all sharing one caller identity. SQL exceptions raised along the way
 * are rethrown as XPath errors with code SXSQ0004.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.sql
{
    /// <summary>
    /// Arguments in order: connection, table name, WHERE condition text (empty for none), and a map
    /// from column name to new value.
    /// </summary>
    public class SQLUpdateFn : net.sf.saxon.functions.SystemFunction
    {
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			object connection = SQLFunctionSet.expectConnection(arguments[0], context);
			string sqlIdentifier = arguments[1].head().getStringValue();
			string keyColumn = arguments[2].head().getStringValue();
			MapItem replacement = (MapItem)arguments[3].head();
			// Example: table "emp", map {"name":"Ann","age":40} and condition "id=7" give "UPDATE
			// emp SET name=?,age=? WHERE id=7", with the columns in whatever order the map yields
			// its entries.
			java.lang.StringBuilder sqlBuff = new java.lang.StringBuilder(120);
			sqlBuff.append("UPDATE ").append(sqlIdentifier).append(" SET ");
			// Values are collected in the same loop that writes the placeholders, so position j in
			// this list matches the (j+1)th "?".
			java.util.List newValues = new java.util.ArrayList();
			int i = 0;
			for (java.util.Iterator iterator = replacement.keyValuePairs().iterator(); iterator.hasNext(); )
			{
				KeyValuePair pair = (KeyValuePair)iterator.next();
				// The post-increment lets the first entry skip the comma, so separators appear
				// only between assignments.
				if (i++ > 0)
				{
					sqlBuff.append(',');
				}
				string columnName = pair.key.getStringValue();
				sqlBuff.append(columnName);
				sqlBuff.append("=?");
				// Atomizing lets a node or a one-item sequence serve as a value; an empty sequence
				// or more than one item is rejected by the check below, which reports the actual
				// length.
				AtomicSequence newValue = Atomizer.atomize(pair.value);
				if (newValue.getLength() != 1)
				{
					throw new XPathException(new java.lang.StringBuilder().append("sql:update - new value must be a singleton - actual length = ").append(newValue.getLength()).toString());
				}
				newValues.add(newValue.head());
			}
			// With an empty condition no WHERE clause is added, so the update applies to every row
			// of the table. The condition text is appended as given, not bound as a parameter.
			if (!java.lang.String.instancehelper_equals(keyColumn, ""))
			{
				sqlBuff.append(" WHERE ").append(keyColumn);
			}
			try
			{
				string updateQuery = sqlBuff.toString();
				object preparedStatement = prepareStatement(connection, updateQuery);
				Exception exception = null;
				try
				{
					// The driver's parameter metadata names the Java class each placeholder
					// expects; JDBC indexes are 1-based, hence j + 1.
					object parameterMetaData = getParameterMetaData(preparedStatement);
					for (int j = 0; j < newValues.size(); j++)
					{
						AtomicValue newValue1 = (AtomicValue)newValues.get(j);
						string parameterClass = getParameterClassName(parameterMetaData, j + 1);
						object parameterValue;
						switch (parameterClass)
						{
							case "java.lang.String":
								parameterValue = newValue1.getStringValue();
								break;
							case "java.sql.Date":
								// The value's string form goes to java.sql.Date.valueOf; text it
								// cannot parse raises an IllegalArgumentException, which is not an
								// SQLException and so leaves the outer handler unwrapped.
								parameterValue = valueOf(newValue1.getStringValue());
								break;
							// Any other class is loaded by name, and a converter is allocated for
							// this value's primitive type with a cardinality of exactly one; a
							// class that cannot be loaded becomes an XPathException naming it.
							default:
								try
								{
									java.lang.Class targetClass = java.lang.Class.forName(parameterClass, getCallerID());
									PJConverter converter = PJConverter.allocate(context.getConfiguration(), newValue1.getPrimitiveType(), StaticProperty.EXACTLY_ONE, targetClass);
									parameterValue = converter.convert(newValue1, targetClass, context);
								}
								catch (java.lang.ClassNotFoundException)
								{
									throw new XPathException(new java.lang.StringBuilder().append("sql:update() - cannot convert value to required class ").append(parameterClass).toString());
								}
								break;
						}
						setObject(preparedStatement, j + 1, parameterValue);
					}
					executeUpdate(preparedStatement);
					// When the connection is not in auto-commit mode the update is committed here,
					// which also commits any other pending work on that connection.
					if (!getAutoCommit(connection))
					{
						commit(connection);
					}
				}
				catch (Exception ex)
				{
					// The mapped exception is recorded before rethrowing so the finally block can
					// tell that the body failed.
					exception = ByteCodeHelper.MapException<Exception>(ex, ByteCodeHelper.MapFlags.None);
					throw exception;
				}
				finally
				{
					if (preparedStatement != null)
					{
						// On failure, an error from close is attached to the original exception as
						// suppressed, so the first error is the one that propagates; on success,
						// an error from close propagates itself.
						if (exception != null)
						{
							try
							{
								close(preparedStatement);
							}
							catch (Exception closeException)
							{
								java.lang.Throwable.instancehelper_addSuppressed(exception, ByteCodeHelper.MapException<Exception>(closeException, ByteCodeHelper.MapFlags.None));
							}
						}
						else
						{
							close(preparedStatement);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Only java.sql.SQLException instances are translated; the mapping yields null for
				// anything else, including the XPathExceptions raised above, which are rethrown
				// unchanged.
				Exception sqlException = ByteCodeHelper.DynamicMapException(ex, ByteCodeHelper.MapFlags.None, sqlExceptionClass());
				if (sqlException == null)
				{
					throw;
				}
				string message = new java.lang.StringBuilder().append("sql:update() failed: ").append(getMessage(sqlException)).toString();
				string errorCode = "SXSQ0004";
				throw new XPathException(message, errorCode, context);
			}
			// The row count returned by executeUpdate is discarded.
			return EmptySequence.getInstance();
		}
		
		public SQLUpdateFn()
		{
		}
		
		/// <summary>
		/// Each handle field starts null and is filled by its wrapper method on first use, then
		/// reused on later calls.
		/// </summary>
		internal static global::IKVM.Runtime.MH<object, string, object> prepareStatementHandle;
		[SpecialName]
		private static ikvm.@internal.CallerID callerID;
		internal static global::IKVM.Runtime.MH<object, object> getParameterMetaDataHandle;
		internal static java.lang.Class sqlExceptionClassLiteral;
		internal static global::IKVM.Runtime.MH<object, int, string> getParameterClassNameHandle;
		internal static global::IKVM.Runtime.MH<string, object> valueOfHandle;
		internal static global::IKVM.Runtime.MHV<object, int, object> setObjectHandle;
		internal static global::IKVM.Runtime.MH<object, int> executeUpdateHandle;
		internal static global::IKVM.Runtime.MH<object, bool> getAutoCommitHandle;
		internal static global::IKVM.Runtime.MHV<object> commitHandle;
		internal static global::IKVM.Runtime.MHV<object> closeHandle;
		internal static global::IKVM.Runtime.MH<object, string> getMessageHandle;
		
		/// <summary>
		/// Each wrapper below follows one pattern: resolve the Java member by class name, method
		/// name and signature descriptor once, cache it, then invoke it with the receiver and
		/// arguments given.
		/// </summary>
		internal static string getMessage(object exception)
		{
			if (SQLUpdateFn.getMessageHandle == null)
			{
				SQLUpdateFn.getMessageHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, string>>(5, "java.sql.SQLException", "getMessage", "()Ljava.lang.String;", getCallerID());
			}
			return SQLUpdateFn.getMessageHandle.Invoke(exception);
		}
		
		internal static void close(object statement)
		{
			if (SQLUpdateFn.closeHandle == null)
			{
				SQLUpdateFn.closeHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MHV<object>>(9, "java.sql.PreparedStatement", "close", "()V", getCallerID());
			}
			SQLUpdateFn.closeHandle.Invoke(statement);
		}
		
		internal static void commit(object connection)
		{
			if (SQLUpdateFn.commitHandle == null)
			{
				SQLUpdateFn.commitHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MHV<object>>(9, "java.sql.Connection", "commit", "()V", getCallerID());
			}
			SQLUpdateFn.commitHandle.Invoke(connection);
		}
		
		internal static bool getAutoCommit(object connection)
		{
			if (SQLUpdateFn.getAutoCommitHandle == null)
			{
				SQLUpdateFn.getAutoCommitHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, bool>>(9, "java.sql.Connection", "getAutoCommit", "()Z", getCallerID());
			}
			return SQLUpdateFn.getAutoCommitHandle.Invoke(connection);
		}
		
		internal static int executeUpdate(object statement)
		{
			if (SQLUpdateFn.executeUpdateHandle == null)
			{
				SQLUpdateFn.executeUpdateHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, int>>(9, "java.sql.PreparedStatement", "executeUpdate", "()I", getCallerID());
			}
			return SQLUpdateFn.executeUpdateHandle.Invoke(statement);
		}
		
		internal static void setObject(object statement, int index, object value)
		{
			if (SQLUpdateFn.setObjectHandle == null)
			{
				SQLUpdateFn.setObjectHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MHV<object, int, object>>(9, "java.sql.PreparedStatement", "setObject", "(ILjava.lang.Object;)V", getCallerID());
			}
			SQLUpdateFn.setObjectHandle.Invoke(statement, index, value);
		}
		
		internal static object valueOf(string text)
		{
			if (SQLUpdateFn.valueOfHandle == null)
			{
				SQLUpdateFn.valueOfHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<string, object>>(6, "java.sql.Date", "valueOf", "(Ljava.lang.String;)Ljava.sql.Date;", getCallerID());
			}
			return SQLUpdateFn.valueOfHandle.Invoke(text);
		}
		
		internal static string getParameterClassName(object parameterMetaData, int index)
		{
			if (SQLUpdateFn.getParameterClassNameHandle == null)
			{
				SQLUpdateFn.getParameterClassNameHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, int, string>>(9, "java.sql.ParameterMetaData", "getParameterClassName", "(I)Ljava.lang.String;", getCallerID());
			}
			return SQLUpdateFn.getParameterClassNameHandle.Invoke(parameterMetaData, index);
		}
		
		/// <summary>
		/// Caches the SQLException class object that the catch block in call uses to recognise SQL
		/// errors.
		/// </summary>
		internal static java.lang.Class sqlExceptionClass()
		{
			if (SQLUpdateFn.sqlExceptionClassLiteral == null)
			{
				SQLUpdateFn.sqlExceptionClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", getCallerID());
			}
			return SQLUpdateFn.sqlExceptionClassLiteral;
		}
		
		internal static object getParameterMetaData(object statement)
		{
			if (SQLUpdateFn.getParameterMetaDataHandle == null)
			{
				SQLUpdateFn.getParameterMetaDataHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, object>>(9, "java.sql.PreparedStatement", "getParameterMetaData", "()Ljava.sql.ParameterMetaData;", getCallerID());
			}
			return SQLUpdateFn.getParameterMetaDataHandle.Invoke(statement);
		}
		
		/// <summary>
		/// Creates the caller identity lazily; every lookup in this class passes this same
		/// instance.
		/// </summary>
		internal static ikvm.@internal.CallerID getCallerID()
		{
			if (SQLUpdateFn.callerID == null)
			{
				SQLUpdateFn.callerID = new SQLUpdateFn.CallerIdImpl();
			}
			return SQLUpdateFn.callerID;
		}
		
		internal static object prepareStatement(object connection, string text)
		{
			if (SQLUpdateFn.prepareStatementHandle == null)
			{
				SQLUpdateFn.prepareStatementHandle = ByteCodeHelper.DynamicBinderMemberLookup<global::IKVM.Runtime.MH<object, string, object>>(9, "java.sql.Connection", "prepareStatement", "(Ljava.lang.String;)Ljava.sql.PreparedStatement;", getCallerID());
			}
			return SQLUpdateFn.prepareStatementHandle.Invoke(connection, text);
		}
		
		/// <summary>
		/// Declares no members; its only role is to be a CallerID instance that belongs to this
		/// class.
		/// </summary>
		private sealed class CallerIdImpl : ikvm.@internal.CallerID
		{
			internal CallerIdImpl()
			{
			}
		}
	}

}
