/*
 * Exposes a set of SQL extension functions to XPath through Saxon and bridges them to JDBC types
 * that are reached at run time through IKVM's ByteCodeHelper. Setting the configuration triggers
 * registration of the functions, with connections typed as Java external objects wrapping
 * java.sql.Connection. The public static helpers do the JDBC work: expectConnection unwraps a
 * connection argument, setSqlStatementParam and supplyParameters map between XPath values and
 * prepared-statement parameters, and sqlQueryResult turns a result set into a list of maps. Each
 * JDBC class and member is resolved lazily on first use, cached in a static field and looked up
 * under one shared caller id.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions.registry;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Runtime;

namespace com.weldelia.functions.sql
{
	/// <summary>
	/// The SQL function set, as defined in SQL Proposal 4.0
	/// </summary>
	public class SQLFunctionSet
		: BuiltInFunctionSet
	{
		/// <summary>
		/// Member-lookup kinds passed to DynamicBinderMemberLookup: GET_STATIC reads a static
		/// field, INVOKE_VIRTUAL calls a class method, INVOKE_STATIC a static method and
		/// INVOKE_INTERFACE an interface method; each lookup below uses the kind that matches its
		/// target.
		/// </summary>
		private const int GET_STATIC = 2;
		private const int INVOKE_VIRTUAL = 5;
		private const int INVOKE_STATIC = 6;
		private const int INVOKE_INTERFACE = 9;

		/// <summary>
		/// Marker subclass whose single instance, created by getCallerId, is passed to every
		/// dynamic class and member lookup in this class.
		/// </summary>
		private sealed class SqlCallerId : ikvm.@internal.CallerID
		{
			internal SqlCallerId()
			{
			}
		}

		/// <summary>
		/// Set by setConfiguration and read by init to build the connection's external object type.
		/// </summary>
		protected internal Configuration config;

		/// <summary>
		/// Lazily filled caches: each class literal or member handle stays null until its accessor
		/// first resolves it, and is then reused on later calls.
		/// </summary>
		internal static java.lang.Class resultSetClassLiteral;
		private static ikvm.@internal.CallerID callerId;
		internal static MH<object, object> getMetaDataHandle;
		internal static MH<object, int> getColumnCountHandle;
		internal static MH<object, bool> nextHandle;
		internal static MH<object, int, string> getStringHandle;
		internal static MH<object, int, string> getColumnNameHandle;
		internal static java.lang.Class preparedStatementClassLiteral;
		internal static MH<object, object> getParameterMetaDataHandle;
		internal static MH<object> jdbcTypeNullHandle;
		internal static MH<object, java.lang.Integer> getVendorTypeNumberHandle;
		internal static MHV<object, int, int> setNullHandle;
		internal static MH<object, int, string> getParameterClassNameHandle;
		internal static java.lang.Class sqlExceptionClassLiteral;
		internal static MHV<object, int, string> setStringHandle;
		internal static MH<string, object> dateValueOfHandle;
		internal static MHV<object, int, object> setObjectHandle;
		internal static java.lang.Class parameterMetaDataClassLiteral;
		internal static MH<object, int> getParameterCountHandle;
		internal static java.lang.Class connectionClassLiteral;

		public static object expectConnection(Sequence arg, XPathContext context)
		{
			// Only the first item counts; a head that is not an ExternalObject, or one wrapping
			// something other than a java.sql.Connection, raises SXSQ0001.
			Item head = arg.head();
			object connection = head is ExternalObject ? ((ExternalObject)head).getObject() : null;
			if (connection == null || !ByteCodeHelper.DynamicInstanceOf(connection, loadConnectionClass()))
				throw new XPathException("Value of connection argument is not a JDBC Connection", "SXSQ0001", context);
			return ByteCodeHelper.DynamicCast(connection, loadConnectionClass());
		}

		/// <summary>
		/// Registers each function with its name, arity, implementation class, result type and
		/// cardinality, then the type of each argument; query is registered twice, with three and
		/// four arguments, both served by SQLQueryFn.
		/// </summary>
		private void init()
		{
			// Needs config, which is why init runs from setConfiguration rather than the
			// constructor.
			JavaExternalObjectType javaType = config.getJavaExternalObjectType(loadConnectionClass());
			register("connect", 1, ikvm.@internal.ClassLiteral<SQLConnectFn>.Value, javaType, ONE, 0, LATE).arg(0, MapType.ANY_MAP_TYPE, ONE, null);
			register("delete", 3, ikvm.@internal.ClassLiteral<SQLDeleteFn>.Value, AnyItemType.getInstance(), OPT, 0, 8704).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null).arg(2, BuiltInAtomicType.STRING, ONE, null);
			register("execute", 2, ikvm.@internal.ClassLiteral<SQLExecuteFn>.Value, AnyItemType.getInstance(), OPT, 0, 8704).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null);
			register("insert", 3, ikvm.@internal.ClassLiteral<SQLInsertFn>.Value, AnyItemType.getInstance(), OPT, 0, 8704).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null).arg(2, MapType.ANY_MAP_TYPE, ONE, null);
			register("prepared-statement", 2, ikvm.@internal.ClassLiteral<SQLPreparedStatementFn>.Value, AnyItemType.getInstance(), OPT, 0, LATE).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null);
			register("prepared-query", 2, ikvm.@internal.ClassLiteral<SQLPreparedQueryFn>.Value, AnyFunctionType.getInstance(), ONE, 0, LATE).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null);
			register("query", 3, ikvm.@internal.ClassLiteral<SQLQueryFn>.Value, MapType.ANY_MAP_TYPE, STAR, 0, LATE).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null).arg(2, BuiltInAtomicType.STRING, STAR, null);
			register("query", 4, ikvm.@internal.ClassLiteral<SQLQueryFn>.Value, MapType.ANY_MAP_TYPE, STAR, 0, LATE).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null).arg(2, BuiltInAtomicType.STRING, STAR, null).arg(3, BuiltInAtomicType.STRING, ONE, null);
			register("update", 4, ikvm.@internal.ClassLiteral<SQLUpdateFn>.Value, AnyItemType.getInstance(), OPT, 0, 8704).arg(0, javaType, ONE, null).arg(1, BuiltInAtomicType.STRING, ONE, null).arg(2, BuiltInAtomicType.STRING, ONE, null).arg(3, MapType.ANY_MAP_TYPE, ONE, null);
		}

		public SQLFunctionSet()
		{
		}

		public override void setConfiguration(net.sf.saxon.Configuration config)
		{
			// Must be stored before init, since the registrations read it.
			this.config = config;
			init();
		}

		/// <summary>
		/// Builds one map per row in the order next returns them, keyed by column name, with every
		/// value read as a string; the cursor is left after the last row.
		/// </summary>
		public static java.util.List sqlQueryResult(object rs)
		{
			// Casting to java.sql.ResultSet makes a wrong type fail before any handle is invoked;
			// a null rs skips this check.
			if (rs != null) {
				ByteCodeHelper.DynamicCast(rs, loadResultSetClass());
			}
			object resultSetMetaData = getMetaData(rs);
			java.util.ArrayList arrayList = new java.util.ArrayList();
			int columnCount = getColumnCount(getMetaData(rs));
			while (next(rs)) {
				DictionaryMap dictionaryMap = new DictionaryMap();
				// JDBC column indexes start at 1, so a three-column result reads columns 1, 2 and
				// 3.
				for (int i = 1; i <= columnCount; i++) {
					string value = getString(rs, i);
					string columnName = getColumnName(resultSetMetaData, i);
					// Each value becomes an xs:string StringValue whatever the column's SQL type.
					dictionaryMap.initialPut(columnName, new StringValue(java.lang.CharSequence.Cast(value)));
				}

				arrayList.add(dictionaryMap);
			}

			return arrayList;
		}

		/// <summary>
		/// Binds one XPath value to parameter index of the prepared statement, choosing the JDBC
		/// setter from the parameter class the driver reports.
		/// </summary>
		public static void setSqlStatementParam(object ps, int index, Sequence value, XPathContext context)
		{
			if (ps != null) {
				ByteCodeHelper.DynamicCast(ps, loadPreparedStatementClass());
			}
			try {
				// Atomizing first lets nodes be supplied; their typed values are what gets bound.
				AtomicSequence atomicSequence = Atomizer.atomize(value);
				object parameterMetaData = getParameterMetaData(ps);
				// An empty sequence binds SQL NULL instead of a value.
				if (atomicSequence.getLength() == 0) {
					// The type code passed is the vendor type number of JDBCType.NULL.
					setNull(ps, index, getVendorTypeNumber(jdbcTypeNull()).intValue());
					return;
				}
				// More than one item can't be bound: a value of (1, 2) gives "Cannot substitute
				// sequence of length 2".
				if (atomicSequence.getLength() != 1) {
					throw new XPathException("Cannot substitute sequence of length " + atomicSequence.getLength() + " into prepared SQL statement");
				}
				AtomicValue atomicValue = atomicSequence.head();
				string parameterClassName;
				try {
					parameterClassName = getParameterClassName(parameterMetaData, index);
				} catch (Exception lookupFailure) {
					if (asSqlException(lookupFailure, ByteCodeHelper.MapFlags.Unused) == null) {
						throw;
					}
					parameterClassName = "java.lang.String";
				}

				object converted;
				// Strings bind directly from the value's string form; java.sql.Date is parsed from
				// that string by Date.valueOf; any other class name is loaded and the value
				// converted to it by a PJConverter chosen from its primitive type.
				switch (parameterClassName) {
					case "java.lang.String":
						setString(ps, index, atomicValue.getStringValue());
						return;
					case "java.sql.Date":
						converted = dateValueOf(atomicValue.getStringValue());
						break;
					default:
						try {
							java.lang.Class requiredClass = java.lang.Class.forName(parameterClassName, getCallerId());
							converted = PJConverter.allocate(context.getConfiguration(), atomicValue.getPrimitiveType(), StaticProperty.EXACTLY_ONE, requiredClass).convert(atomicValue, requiredClass, context);
						} catch (java.lang.ClassNotFoundException) {
							throw new XPathException("Cannot convert value to required class " + parameterClassName);
						}
						break;
				}
				setObject(ps, index, converted);
			} catch (Exception ex) {
				Exception sqlException = asSqlException(ex, ByteCodeHelper.MapFlags.None);
				if (sqlException == null) {
					throw;
				}
				throw new XPathException("Failure supplying argument to prepared SQL statement", sqlException);
			}
		}

		/// <summary>
		/// Fills parameterTypes with one XPath type per statement parameter, so the array must hold
		/// at least as many entries as getParameterCount reports.
		/// </summary>
		public static void supplyParameters(object metaData, net.sf.saxon.value.SequenceType[] parameterTypes)
		{
			if (metaData != null) {
				ByteCodeHelper.DynamicCast(metaData, loadParameterMetaDataClass());
			}
			int parameterCount = getParameterCount(metaData);
			for (int i = 0; i < parameterCount; i++) {
				string text;
				try {
					// Slot i describes JDBC parameter i + 1, since JDBC numbers parameters from 1.
					text = getParameterClassName(metaData, i + 1);
				} catch (Exception ex) {
					// A SQLException while reading the class falls back to java.lang.String, hence
					// xs:string; other exceptions propagate.
					if (asSqlException(ex, ByteCodeHelper.MapFlags.Unused) == null) {
						throw;
					}
					text = "java.lang.String";
				}
				// All four integral wrapper classes map to xs:integer; any class not listed, such
				// as java.sql.Date, becomes xs:string.
				switch (text) {
					case "java.lang.Boolean":
						parameterTypes[i] = SequenceType.SINGLE_BOOLEAN;
						break;
					case "java.lang.Integer":
					case "java.lang.Long":
					case "java.lang.Short":
					case "java.lang.Byte":
						parameterTypes[i] = SequenceType.SINGLE_INTEGER;
						break;
					case "java.lang.Double":
						parameterTypes[i] = SequenceType.SINGLE_DOUBLE;
						break;
					case "java.lang.Float":
						parameterTypes[i] = SequenceType.SINGLE_FLOAT;
						break;
					case "java.math.BigDecimal":
						parameterTypes[i] = SequenceType.SINGLE_DECIMAL;
						break;
					default:
						parameterTypes[i] = SequenceType.SINGLE_STRING;
						break;
				}
			}
		}

		/// <summary>
		/// Namespace URI under which the registered functions are called.
		/// </summary>
		public override string getNamespace()
		{
			return "http://saxon.sf.net/sql";
		}

		/// <summary>
		/// Prefix suggested for that namespace.
		/// </summary>
		public override string getConventionalPrefix()
		{
			return "sql";
		}

		/// <summary>
		/// Maps ex to java.sql.SQLException through ByteCodeHelper; callers treat a null result as
		/// meaning ex is not a SQL exception.
		/// </summary>
		private static Exception asSqlException(Exception ex, ByteCodeHelper.MapFlags flags)
		{
			return ByteCodeHelper.DynamicMapException(ex, flags, loadSqlExceptionClass());
		}

		/// <summary>
		/// Resolves the class by name on first call; the same lazy pattern is used by every
		/// class-literal accessor below.
		/// </summary>
		internal static java.lang.Class loadResultSetClass()
		{
			if (resultSetClassLiteral == null)
			{
				resultSetClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.ResultSet", getCallerId());
			}
			return resultSetClassLiteral;
		}

		/// <summary>
		/// Creates the caller id on first use and hands the same instance to every later lookup.
		/// </summary>
		internal static ikvm.@internal.CallerID getCallerId()
		{
			if (callerId == null)
			{
				callerId = new SqlCallerId();
			}
			return callerId;
		}

		/// <summary>
		/// Member handles resolve by class name, member name and JVM descriptor on first call, so
		/// each descriptor must match the JDBC signature for the lookup to find the member.
		/// </summary>
		internal static object getMetaData(object resultSet)
		{
			if (getMetaDataHandle == null)
			{
				getMetaDataHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(INVOKE_INTERFACE, "java.sql.ResultSet", "getMetaData", "()Ljava.sql.ResultSetMetaData;", getCallerId());
			}
			return getMetaDataHandle.Invoke(resultSet);
		}

		internal static int getColumnCount(object metaData)
		{
			if (getColumnCountHandle == null)
			{
				getColumnCountHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int>>(INVOKE_INTERFACE, "java.sql.ResultSetMetaData", "getColumnCount", "()I", getCallerId());
			}
			return getColumnCountHandle.Invoke(metaData);
		}

		/// <summary>
		/// Advances the cursor and reports whether a row is now current; sqlQueryResult loops on
		/// it.
		/// </summary>
		internal static bool next(object resultSet)
		{
			if (nextHandle == null)
			{
				nextHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, bool>>(INVOKE_INTERFACE, "java.sql.ResultSet", "next", "()Z", getCallerId());
			}
			return nextHandle.Invoke(resultSet);
		}

		/// <summary>
		/// Reads column index of the current row as a string.
		/// </summary>
		internal static string getString(object resultSet, int index)
		{
			if (getStringHandle == null)
			{
				getStringHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int, string>>(INVOKE_INTERFACE, "java.sql.ResultSet", "getString", "(I)Ljava.lang.String;", getCallerId());
			}
			return getStringHandle.Invoke(resultSet, index);
		}

		internal static string getColumnName(object metaData, int index)
		{
			if (getColumnNameHandle == null)
			{
				getColumnNameHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int, string>>(INVOKE_INTERFACE, "java.sql.ResultSetMetaData", "getColumnName", "(I)Ljava.lang.String;", getCallerId());
			}
			return getColumnNameHandle.Invoke(metaData, index);
		}

		internal static java.lang.Class loadPreparedStatementClass()
		{
			if (preparedStatementClassLiteral == null)
			{
				preparedStatementClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.PreparedStatement", getCallerId());
			}
			return preparedStatementClassLiteral;
		}

		/// <summary>
		/// Returns the statement's java.sql.ParameterMetaData, from which setSqlStatementParam
		/// reads each parameter class.
		/// </summary>
		internal static object getParameterMetaData(object statement)
		{
			if (getParameterMetaDataHandle == null)
			{
				getParameterMetaDataHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, object>>(INVOKE_INTERFACE, "java.sql.PreparedStatement", "getParameterMetaData", "()Ljava.sql.ParameterMetaData;", getCallerId());
			}
			return getParameterMetaDataHandle.Invoke(statement);
		}

		/// <summary>
		/// Reads the static field JDBCType.NULL; setSqlStatementParam passes its vendor type number
		/// to setNull.
		/// </summary>
		internal static object jdbcTypeNull()
		{
			if (jdbcTypeNullHandle == null)
			{
				jdbcTypeNullHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object>>(GET_STATIC, "java.sql.JDBCType", "NULL", "Ljava.sql.JDBCType;", getCallerId());
			}
			return jdbcTypeNullHandle.Invoke();
		}

		/// <summary>
		/// INVOKE_VIRTUAL because getVendorTypeNumber is called on the JDBCType object itself, not
		/// through an interface.
		/// </summary>
		internal static java.lang.Integer getVendorTypeNumber(object jdbcType)
		{
			if (getVendorTypeNumberHandle == null)
			{
				getVendorTypeNumberHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, java.lang.Integer>>(INVOKE_VIRTUAL, "java.sql.JDBCType", "getVendorTypeNumber", "()Ljava.lang.Integer;", getCallerId());
			}
			return getVendorTypeNumberHandle.Invoke(jdbcType);
		}

		/// <summary>
		/// sqlType is the type code passed on to PreparedStatement.setNull for parameter index.
		/// </summary>
		internal static void setNull(object statement, int index, int sqlType)
		{
			if (setNullHandle == null)
			{
				setNullHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object, int, int>>(INVOKE_INTERFACE, "java.sql.PreparedStatement", "setNull", "(II)V", getCallerId());
			}
			setNullHandle.Invoke(statement, index, sqlType);
		}

		/// <summary>
		/// May raise a SQLException; both callers catch that and fall back to java.lang.String.
		/// </summary>
		internal static string getParameterClassName(object parameterMetaData, int index)
		{
			if (getParameterClassNameHandle == null)
			{
				getParameterClassNameHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int, string>>(INVOKE_INTERFACE, "java.sql.ParameterMetaData", "getParameterClassName", "(I)Ljava.lang.String;", getCallerId());
			}
			return getParameterClassNameHandle.Invoke(parameterMetaData, index);
		}

		internal static java.lang.Class loadSqlExceptionClass()
		{
			if (sqlExceptionClassLiteral == null)
			{
				sqlExceptionClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.SQLException", getCallerId());
			}
			return sqlExceptionClassLiteral;
		}

		/// <summary>
		/// Binds text to parameter index; used when the parameter class is java.lang.String or
		/// could not be read.
		/// </summary>
		internal static void setString(object statement, int index, string text)
		{
			if (setStringHandle == null)
			{
				setStringHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object, int, string>>(INVOKE_INTERFACE, "java.sql.PreparedStatement", "setString", "(ILjava.lang.String;)V", getCallerId());
			}
			setStringHandle.Invoke(statement, index, text);
		}

		/// <summary>
		/// Static method, so unlike the interface handles this one takes no receiver, only the text
		/// to parse.
		/// </summary>
		internal static object dateValueOf(string text)
		{
			if (dateValueOfHandle == null)
			{
				dateValueOfHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<string, object>>(INVOKE_STATIC, "java.sql.Date", "valueOf", "(Ljava.lang.String;)Ljava.sql.Date;", getCallerId());
			}
			return dateValueOfHandle.Invoke(text);
		}

		/// <summary>
		/// Binds every converted value whose parameter class is not java.lang.String, including
		/// dates.
		/// </summary>
		internal static void setObject(object statement, int index, object value)
		{
			if (setObjectHandle == null)
			{
				setObjectHandle = ByteCodeHelper.DynamicBinderMemberLookup<MHV<object, int, object>>(INVOKE_INTERFACE, "java.sql.PreparedStatement", "setObject", "(ILjava.lang.Object;)V", getCallerId());
			}
			setObjectHandle.Invoke(statement, index, value);
		}

		/// <summary>
		/// Used by supplyParameters to check its metaData argument.
		/// </summary>
		internal static java.lang.Class loadParameterMetaDataClass()
		{
			if (parameterMetaDataClassLiteral == null)
			{
				parameterMetaDataClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.ParameterMetaData", getCallerId());
			}
			return parameterMetaDataClassLiteral;
		}

		/// <summary>
		/// Gives the loop bound for supplyParameters; a statement with no parameters leaves
		/// parameterTypes untouched.
		/// </summary>
		internal static int getParameterCount(object parameterMetaData)
		{
			if (getParameterCountHandle == null)
			{
				getParameterCountHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, int>>(INVOKE_INTERFACE, "java.sql.ParameterMetaData", "getParameterCount", "()I", getCallerId());
			}
			return getParameterCountHandle.Invoke(parameterMetaData);
		}

		/// <summary>
		/// Used by expectConnection for both the instance test and the cast, and by init for the
		/// external object type.
		/// </summary>
		internal static java.lang.Class loadConnectionClass()
		{
			if (connectionClassLiteral == null)
			{
				connectionClassLiteral = ByteCodeHelper.DynamicClassLiteral("java.sql.Connection", getCallerId());
			}
			return connectionClassLiteral;
		}
	}
}
