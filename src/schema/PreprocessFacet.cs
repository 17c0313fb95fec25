using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using IKVM.Runtime;
using java.io;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using CharSequence = java.lang.CharSequence;
namespace com.weldelia.schema
{
	/// <summary>
	/// Pre-processing facet which can be specified on a user-defined
	/// type. This enables pre-processing (for example, white-space
	/// normalization) to be defined as part of the schema.
	/// </summary>
	[Serializable]
	public class PreprocessFacet : Facet
	{
		internal Configuration config;

		/// <summary>
		/// action is required, since preprocess and serializeFacet dereference it without a null
		/// check. reverseAction is optional.
		/// </summary>
		internal Assertion action;

		internal Assertion reverseAction;

		[LineNumberTable(new byte[] { 159, 170, 102 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreprocessFacet()
		{
		}

		[LineNumberTable(new byte[] { 159, 173, 104, 103, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreprocessFacet(Assertion action, Assertion reverseAction)
		{
			this.action = action;
			this.reverseAction = reverseAction;
		}

		/// <summary>Return the name of the facet, in this case "preprocess"</summary>
		public override string getName()
		{
			return "preprocess";
		}

		/// <summary>Ask whether this facet constrains the set of valid values</summary>
		public override bool isConstraining()
		{
			// This facet rewrites the lexical value rather than rejecting any, so it never narrows
			// the value space. This matches testAtomicValue always returning true.
			return false;
		}

		public override string getValue()
		{
			// There is no single facet value to report; the behaviour lies in the action
			// expressions.
			return null;
		}

		/// <summary>Get the action assertion</summary>
		/// <returns>the action assertion (which includes an expression returning a string)</returns>
		public virtual Assertion getAction()
		{
			return this.action;
		}

		/// <summary>Get the reverse action assertion</summary>
		/// <returns>the reverse action assertion (which includes an expression returning a string)</returns>
		public virtual Assertion getReverseAction()
		{
			return this.reverseAction;
		}

		/// <summary>Set the action assertion</summary>
		/// <param name="action">the action assertion (which includes an expression returning a string)</param>
		public virtual void setAction(Assertion action)
		{
			this.action = action;
		}

		/// <summary>Set the reverse action assertion</summary>
		/// <param name="action">the reverse action assertion (which includes an expression returning a string)</param>
		public virtual void setReverseAction(Assertion action)
		{
			this.reverseAction = action;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
		}

		/// <exception cref="ValidationException">ValidationException</exception>
		[LineNumberTable(new byte[]
		{
			159, 114, 75, 140, 103, 109, 159, 10, 127, 35,
			98
		})]
		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CharSequence preprocess(CharSequence input)
		{
			// The action's condition expression is evaluated as a transformation of the input. Its
			// single result is converted to the new string.
			XPathExpression expression = this.action.getCondition();
			try
			{
				XPathDynamicContext xPathDynamicContext = expression.createDynamicContext();
				// The input is bound only if the assertion declares a value variable. Otherwise
				// the expression is evaluated without it.
				if (this.action.getValueVariable() != null)
				{
					XPathVariable valueVariable = this.action.getValueVariable();
					xPathDynamicContext.setVariable(valueVariable, new StringValue(input));
				}
				return expression.evaluateSingle(xPathDynamicContext).getStringValueCS();
			}
			catch (XPathException ex)
			{
				// XPath errors are rethrown as ValidationException, so callers see a failed
				// preprocessing step as a validation error.
				throw new ValidationException(ex);
			}
		}

		/// <exception cref="ValidationException">ValidationException</exception>
		[LineNumberTable(new byte[]
		{
			159, 110, 171, 104, 146, 141, 105, 109, 159, 11,
			127, 37, 98
		})]
		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CharSequence postprocess(CharSequence input)
		{
			// With no reverse action, postprocess is the identity and returns the same input
			// object.
			if (this.reverseAction == null)
			{
				return input;
			}
			XPathExpression expression = this.reverseAction.getCondition();
			try
			{
				XPathDynamicContext xPathDynamicContext = expression.createDynamicContext();
				if (this.reverseAction.getValueVariable() != null)
				{
					XPathVariable valueVariable = this.reverseAction.getValueVariable();
					xPathDynamicContext.setVariable(valueVariable, new StringValue(input));
				}
				return expression.evaluateSingle(xPathDynamicContext).getStringValueCS();
			}
			catch (XPathException ex)
			{
				throw new ValidationException(ex);
			}
		}

		public override bool testAtomicValue(AtomicValue value)
		{
			return true;
		}

		[LineNumberTable(new byte[]
		{
			109, 108, 104, 144, 108, 104, 140, 102
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void serializeFacet(SchemaModelSerializer serializer)
		{
			serializer.startElement(this.getName());
			// The fixed attribute is written only when true, so its absence means not fixed.
			if (this.isFixed())
			{
				serializer.emitAttribute("fixed", "true");
			}
			// The action is always serialized first, then the reverse action only when one is set.
			// A reader can therefore tell them apart by position.
			this.action.serialize(serializer);
			if (this.reverseAction != null)
			{
				this.reverseAction.serialize(serializer);
			}
			serializer.endElement();
		}

		[LineNumberTable(new byte[] { 122, 231, 82 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FunctionItem getFacetAsFunctionItem()
		{
			PreprocessFacetCallable callable = new PreprocessFacetCallable(this);
			return new CallableFunctionItem((StructuredQName)null, 1, (Callable)callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[HideFromJava]
		protected PreprocessFacet(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
