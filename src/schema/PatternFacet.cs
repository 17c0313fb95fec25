/*
 * Holds one XSD pattern facet: the regular expression text, its flags, and the compiled
 * RegularExpression used to test values. setValue stores the text, and compile turns it into regex
 * using the configuration's XSD version. compile must therefore run after setValue, and after any
 * setFlags, before testAtomicValue is called. addBranch widens an existing pattern into an
 * alternation and recompiles it, and a do-not-merge flag is stored for callers to read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.runtime;
using java.io;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Exception = System.Exception;
namespace com.weldelia.schema
{
	[System.Serializable]
	public class PatternFacet : Facet
	{
		/// <summary>
		/// Supplies the XSD version that decides which regex dialect compile uses.
		/// </summary>
		internal Configuration config;

		/// <summary>
		/// The pattern text as a StringValue; getValue reads it back, so setValue must have run
		/// first.
		/// </summary>
		internal StringValue requiredValue;

		/// <summary>
		/// Null until compile succeeds; testAtomicValue relies on it.
		/// </summary>
		internal RegularExpression regex;

		/// <summary>
		/// Regex flags passed to the compiler; empty by default.
		/// </summary>
		internal string flags = "";

		internal bool noMerge = false;

		public virtual string getFlags()
		{
			return flags;
		}

		[LineNumberTable(new byte[] { 159, 179, 232, 56, 235, 73, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PatternFacet(Configuration config)
		{
			this.config = config;
		}

		[LineNumberTable(new byte[] { 0, 124 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void setValue(string value)
		{
			requiredValue = StringValue.makeStringValue(value);
		}

		public override string getName()
		{
			return "pattern";
		}

		[LineNumberTable(46)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getValue()
		{
			return requiredValue.getStringValue();
		}

		[LineNumberTable(new byte[] { 29, 124, 191, 43, 2, 98, 146 })]
		[Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		[Signature("(Ljava/util/List<Ljava/lang/String;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void compile(List warnings)
		{
			try
			{
				string version;
				// Version 11 selects the XSD 1.1 regex dialect; any other value selects XSD 1.0.
				if (config.getXsdVersion() != 11)
				{
					version = "XSD10";
				}
				else
				{
					version = "XSD11";
				}
                // warnings may be null, as when addBranch recompiles. A syntax error arrives as
                // XPathException and is reported as a SchemaException with the same message.
                regex = net.sf.saxon.Configuration.getPlatform().compileRegularExpression(getValue(), flags, version, warnings);
			}
			catch (net.sf.saxon.trans.XPathException err)
			{
				string message = Throwable.instancehelper_getMessage(err);
				throw new SchemaException(message);
			}
		}

		public virtual void setFlags(string flags)
		{
			this.flags = flags;
		}

		public virtual void setDoNotMerge(bool dont)
		{
			int m = dont ? 1 : 0;
			noMerge = m != 0;
		}

		public virtual bool isDoNotMerge()
		{
			return noMerge;
		}

		[LineNumberTable(new byte[] { 52, 127, 26, 185, 2, 97, 140 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addBranch(string pat)
		{
			try
			{
				// Joins the old and new patterns as alternatives, so "a+" with "b" becomes
				// "(a+)|(b)", then recompiles without a warnings list. A compile error is rethrown
				// as AssertionError rather than SchemaException.
				setValue(new StringBuilder().append('(').append(getValue()).append(")|(").append(pat).append(')').toString());
				compile(null);
			}
            catch (net.sf.saxon.type.SchemaException error)
			{
				throw new AssertionError(error);
			}
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
		}

		[LineNumberTable(132)]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool testAtomicValue(AtomicValue value)
		{
			// Matches against the string value, not the canonical lexical form.
			return regex.matches(value.getStringValueCS());
		}

		[LineNumberTable(new byte[] { 88, 231, 78 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.FunctionItem getFacetAsFunctionItem()
		{
			PatternFacetCallable anonymousFunction = new PatternFacetCallable(this);
			// Exposed as an unnamed one-argument function item served by PatternFacetCallable.
			return new CallableFunctionItem((StructuredQName)null, 1, anonymousFunction, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[HideFromJava]
        protected PatternFacet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
