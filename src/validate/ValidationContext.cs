/*
 * Holds the state of one validation run together with conversion rules copied from the given
 * ConversionRules, so it can be passed wherever conversion rules are expected. The controller,
 * validation parameters, xsi:type, start tag buffer, constraint checker and error code are kept
 * through plain setters and getters. Errors are counted against a limit.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.validate
{
	[Serializable]
	public class ValidationContext : ConversionRules
	{
		private ValidationParams validationParams;

		private net.sf.saxon.Controller controller;

		private SchemaType xsiType;

		private StartTagBufferEE startTagBuffer;

		private ConstraintChecker constraintChecker;

		private string errorCode;

		private int errorCount;

		/// <summary>
		/// Number of errors at which incrementErrorCount starts returning true. It starts at
		/// int.MaxValue, which in practice means no limit.
		/// </summary>
		private int errorLimit;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializeContextStatics()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			165,
			232,
			61,
			103,
			171,
			103
		})]
		public ValidationContext(ConversionRules rules)
		{
			errorCount = 0;
			errorLimit = 2147483647;
			// this is passed as the target of rules.copyTo, so the context starts with the
			// settings of rules.
			rules.copyTo(this);
		}

		public virtual void setErrorLimit(int limit)
		{
			errorLimit = limit;
		}

		public virtual void setController(net.sf.saxon.Controller controller)
		{
			this.controller = controller;
		}

		public virtual void setValidationParams(ValidationParams validationParams)
		{
			this.validationParams = validationParams;
		}

		public virtual void setConstraintChecker(ConstraintChecker checker)
		{
			constraintChecker = checker;
		}

		public virtual void setErrorCode(string errorCode)
		{
			this.errorCode = errorCode;
		}

		public virtual void setStartTagBuffer(StartTagBufferEE startTag)
		{
			startTagBuffer = startTag;
		}

		public virtual net.sf.saxon.Controller getController()
		{
			return controller;
		}

		public virtual ValidationParams getValidationParams()
		{
			return validationParams;
		}

		protected internal virtual ConstraintChecker getConstraintChecker()
		{
			return constraintChecker;
		}

		public virtual StartTagBufferEE getStartTagBuffer()
		{
			return startTagBuffer;
		}

		protected internal virtual string getErrorCode()
		{
			return errorCode;
		}

		/// <summary>
		/// Counts one more error and returns true once the count reaches the limit. With a limit of
		/// 3, the first two calls return false and the third and later calls return true. With a
		/// limit of 0 or below, the first call already returns true.
		/// </summary>
		[LineNumberTable(163)]
		public virtual bool incrementErrorCount()
		{
			return ++errorCount >= errorLimit;
		}

		public virtual int getErrorCount()
		{
			return errorCount;
		}

		public virtual SchemaType getXSIType()
		{
			return xsiType;
		}

		public virtual void setXSIType(SchemaType xsiType)
		{
			this.xsiType = xsiType;
		}

		[HideFromJava]
		static ValidationContext()
		{
			ConversionRules.zx();
		}

		[HideFromJava]
		protected ValidationContext(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
