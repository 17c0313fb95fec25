/*
 * Compiles the test of an xs:assert (or similarly handled) schema element into an Assertion.
 * prepareAttributes resolves the XPath default namespace, builds a static context that declares
 * $value and every global schema parameter, and parses the test. When the element's local name is
 * "assert", it parses with CustomizedXPath. Its postProcess rewrites the parsed expression so that
 * it returns the items that make the test false, rather than a boolean. The Assertion is stored in
 * a field and is only available through getAssertion after prepareAttributes has run.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;
using net.sf.saxon.value;
using net.sf.saxon.z;


namespace com.weldelia.ee.schema.sdoc
{

	public class XSDAssert : AnnotationParent
	{
		/// <summary>
		/// Stays null until prepareAttributes succeeds in building it, so getAssertion returns null
		/// before then.
		/// </summary>
		private Assertion assertion;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}

		[LineNumberTable(new byte[] {159, 185, 232, 59, 231, 70})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDAssert() : base()
		{
			this.assertion = null;
		}

		[LineNumberTable(new byte[]
		{
			4, 116, 139, 103, 127, 0, 200, 113, 99, 140, 
			109, 111, 109, 110, 109, 230, 69, 113, 99, 107, 
			166, 168, 106, 104, 109, 109, 120, 119, 132, 169, 
			179, 103, 127, 10, 112, 115, 105, 113, 130, 146, 
			101, 109, 140, 105, 254, 74, 226, 56, 98, 173, 
			191, 3, 2, 98, 210, 125, 173, 114, 173, 102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			// Language version 10 is the setting for which the code reports that XSD 1.1 must be
			// enabled. Processing continues after the error so that later attribute errors are
			// still reported.
			if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
			{
				this.error("The xs:assert element requires XSD 1.1 to be enabled");
			}
			AttributeCollection attributeCollection = this.getAttributeList();
			allowAttributes(attributeCollection, (string[])(new string[3]
			{
				"id",
				"test",
				"xpathDefaultNamespace"
			}));
			// The local attribute wins; without it the schema-wide xpathDefaultNamespace applies.
			// The three special tokens are then mapped: the unprefixed in-scope namespace, the
			// target namespace, or the empty namespace. Any other string is used as a literal URI.
			string defaultNamespace = attributeCollection.getValue("", "xpathDefaultNamespace");
			if (defaultNamespace == null)
			{
				defaultNamespace = this.getXSDSchema().getXPathDefaultNamespace();
			}
			if (java.lang.String.instancehelper_equals(defaultNamespace, (object)"##defaultNamespace"))
			{
				defaultNamespace = this.getURIForPrefix("", true);
			}
			else if (java.lang.String.instancehelper_equals(defaultNamespace, (object)NAMESPACE_TARGET))
			{
				defaultNamespace = this.getXSDSchema().getTargetNamespace();
			}
			else if (java.lang.String.instancehelper_equals(defaultNamespace, (object)NAMESPACE_LOCAL))
			{
				defaultNamespace = "";
			}
			string test = attributeCollection.getValue("", "test");
			if (test == null)
			{
				this.missingAttribute("test");
				// Falls back to "." so the static context and Assertion can still be built after
				// the missing attribute is reported.
				test = ".";
			}
			Configuration configuration = this.getConfiguration();
			SchemaElement.XPathStaticContext xPathStaticContext = new SchemaElement.XPathStaticContext(this, configuration);
			((IndependentContext)xPathStaticContext).setDefaultElementNamespace(defaultNamespace);
			xPathStaticContext.setNamespaceResolver(this.makeNamespaceContext());
			xPathStaticContext.setBaseURI(((ElementImpl)this).getBaseURI());
			// Starts from the configuration's language level, and the "any-xpath-version"
			// extension forces it to 31.
			int languageLevel = (int)(((java.lang.Integer)configuration.getConfigurationProperty(Feature.enx)).intValue());
			if (this.getXSDSchema().getAllowedExtensions().contains((object)"any-xpath-version"))
			{
				languageLevel = 31;
			}
			xPathStaticContext.setXPathLanguageLevel(languageLevel);
			// $value is declared in no namespace; the Assertion receives this variable so it can
			// be bound during validation.
			XPathVariable xPathVariable = xPathStaticContext.declareVariable("", "value");
			java.util.Map map = (java.util.Map)new java.util.HashMap();
			java.util.Iterator iterator = this.getXSDSchema().getGlobalParams().iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				GlobalParam globalParam = (GlobalParam)iterator.next();
				XPathVariable paramVariable = xPathStaticContext.declareVariable(globalParam.getVariableQName());
				// The cast assumes every global parameter's select expression is a Literal; its
				// constant value becomes the variable's default. The map keyed by parameter name
				// lets the Assertion find each variable.
				GroundedValue value = ((Literal)globalParam.getSelectExpression()).getValue();
				paramVariable.setDefaultValue(value);
				map.put((object)globalParam.getVariableQName(), (object)paramVariable);
			}
			int isAssert = (java.lang.String.instancehelper_equals(this.getLocalPart(), (object)"assert") ? 1 : 0);

			// Only elements named "assert" get the rewriting evaluator; any other local name
			// compiles the test as an ordinary XPath expression.
			XPathEvaluator customizedXPath = ((isAssert != 0) ? new XSDAssert.CustomizedXPath(this.getConfiguration()) : new XPathEvaluator(this.getConfiguration()));
			XPathExpression xPathExpression;
			try
			{
				((XPathEvaluator)customizedXPath).setStaticContext((IndependentContext)xPathStaticContext);
				xPathExpression = ((XPathEvaluator)customizedXPath).createExpression(test);
			}
			catch (XPathException x)
			{
				XPathException ex = ByteCodeHelper.MapException<XPathException>(x, (ByteCodeHelper.MapFlags)1);
			
				this.error(java.lang.Throwable.instancehelper_getMessage((Exception)ex));
				try
				{
					// After a syntax error is reported, the test is replaced with false(). If even
					// that cannot be compiled, an AssertionError is thrown, because no usable
					// expression remains.
					xPathExpression = ((XPathEvaluator)customizedXPath).createExpression("false()");
				}
				catch (XPathException x2)
				{
					XPathException mapped = ByteCodeHelper.MapException<XPathException>(x2, (ByteCodeHelper.MapFlags)1);
				
					string message = java.lang.Throwable.instancehelper_getMessage((Exception)mapped);
					java.lang.Throwable.suppressFillInStackTrace();
					throw new java.lang.AssertionError((object)message);
				}
			}
			this.assertion = new Assertion(((PreparedSchema)this.getSchema()).getConfiguration(), xPathExpression, xPathVariable, map, test);
			this.assertion.setStaticContext((IndependentContext)xPathStaticContext);
			this.assertion.setMessage(attributeCollection.getValue("http://saxon.sf.net/", "message"));
			this.processId();
		}

		public virtual Assertion getAssertion()
		{
			return this.assertion;
		}

		[HideFromJava]
		static XSDAssert()
		{
			AnnotationParent.__clinit();
		}

		/// <summary>
		/// Evaluator whose postProcess hook turns an assertion test into an expression that yields
		/// the offending items. An empty result then means the test held.
		/// </summary>
		public class CustomizedXPath : XPathEvaluator
		{
			[LineNumberTable(new byte[] {
				109, 105
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public CustomizedXPath(Configuration config)
			: base(config)
			{
			}

			[LineNumberTable(new byte[]
			{
				123, 98, 98, 104, 108, 137, 113, 108, 103, 117, 
				103, 136, 201, 122, 121, 107, 103, 109, 109, 105, 
				106, 99, 104, 139, 172, 111, 115, 147, 99, 109, 
				130, 234, 70, 124
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected internal override Expression postProcess(Expression exp, ExpressionVisitor visitor, ContextItemStaticInfo cit)
			{
				// Leading let clauses are skipped so that their bodies can be rewritten in place.
				// operand remembers the last let's action slot, so the outer let chain, with its
				// bindings, is kept around the new body.
				Expression expression = exp;
				Operand operand = null;
				while (expression is LetExpression)
				{
					operand = ((LetExpression)expression).getActionOp();
					expression = operand.getChildExpression();
				}
				// A quantified expression with operator code 33 over a node sequence becomes "for
				// $v in S return if (P) then () else $v". That yields each node for which P is
				// false. Variable references are rebound from the quantifier to the new
				// for-expression.
				if (expression is QuantifiedExpression && ((QuantifiedExpression)expression).getOperator() == 33)
				{
					QuantifiedExpression quantifiedExpression = (QuantifiedExpression)expression;
				
					if (quantifiedExpression.getSequence().getItemType() is NodeTest)
					{
						Operand sequenceOp = quantifiedExpression.getSequenceOp();
						Operand actionOp = quantifiedExpression.getActionOp();
						Expression childExpression = actionOp.getChildExpression();
						Expression[] conditions = (new Expression[2]
						{
							childExpression,
							Literal.makeLiteral((GroundedValue)BooleanValue.TRUE)
						});
						Expression[] actions = (new Expression[2]
						{
							Literal.makeEmptySequence(),
							new LocalVariableReference((LocalBinding)quantifiedExpression)
						});
						Instruction action = new Choose(conditions, actions);
						ForExpression forExpression = new ForExpression();
						forExpression.setSequence(sequenceOp.getChildExpression());
						forExpression.setVariableQName(quantifiedExpression.getVariableQName());
						forExpression.setAction(action);
						ExpressionTool.rebindVariableReferences(action, quantifiedExpression, forExpression);
						if (operand != null)
						{
							operand.setChildExpression(forExpression);
							return exp.optimize(visitor, cit);
						}
						return forExpression.optimize(visitor, cit);
					}
				}
				else if (expression.isCallOn(ClassLiteral<Empty>.Value))
				{
					Operand argument = ((SystemFunctionCall)expression).getOperanda().getOperand(0);
					if (argument.getChildExpression().getItemType() is NodeTest)
					{
						if (operand != null)
						{
							operand.setChildExpression(argument.getChildExpression());
							return exp;
						}
						return argument.getChildExpression();
					}
				}
				// In every other case the test is wrapped as .[not(test)]. This returns the
				// context item when the test is false and nothing when it is true.
				Expression negated = SystemFunction.makeCall("not", exp.getRetainedStaticContext(), (new Expression[1]
				{
					exp
				}));
				FilterExpression.__clinit();
				return new FilterExpression(new ContextItemExpression(), negated);
			}
		}
	}
}
