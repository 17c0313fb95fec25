/*
 * Compiles a template rule for one mode on first use rather than at stylesheet compile time. The
 * constructor only captures the compilation, the declaration, the mode name and the source
 * XSLTemplate. init, which is synchronised, runs once: it compiles the template, type-checks and
 * optimises the rule's body, allocates binding and local slots, and for streamable modes checks
 * streamability and builds the inversion. A failure replaces the body with an error expression and
 * is rethrown.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using Streamability = com.weldelia.ee.stream.Streamability;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;

#pragma warning disable 1591

namespace com.weldelia.ee.trans
{
	public partial class TemplateRuleInitializer : java.lang.Object
	{
		[LineNumberTable(new byte[] { 159, 183, 8, 167, 103, 103, 103, 113 })]
		public TemplateRuleInitializer(Compilation comp, ComponentDeclaration decl, StructuredQName modeName) : base()
		{
			// firstTime becomes false after init finishes or fails, so later calls do nothing.
			firstTime = true;
			compilation = comp;
			this.decl = decl;
			this.modeName = modeName;
			xslTemplate = (XSLTemplate) decl.getSourceElement();
		}

		[LineNumberTable(new byte[]
		{ 159, 191, 107, 156, 151, 113, 113, 107, 140, 113, 111, 109, 111, 150, 127, 5,
			157, 108, 103, 114, 103, 127, 1, 127, 5, 98, 147, 114, 255, 0, 71, 226,
			60, 98, 109, 103, 136, 135
		})]
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void init()
		{
			if (firstTime)
			{
				// The rule being compiled is the one the template holds for this mode name.
				TemplateRule @base = (TemplateRule) xslTemplate.getTemplateRulesByMode().get(modeName);
				try
				{
					xslTemplate.jitCompile(compilation, decl);
					ExpressionVisitor visitor = new ExpressionVisitor(compilation.getConfiguration());
					visitor.setStaticContext(xslTemplate.getStaticContext());
					ContextItemStaticInfo cisi = new ContextItemStaticInfo(xslTemplate.getContextItemTypeForTemplateRule(), false);
					RuleManager rm = compilation.getPrincipalStylesheetModule().getRuleManager();
					Mode _mode = rm.obtainMode(modeName, false);
					visitor.setOptimizeForStreaming(_mode.isDeclaredStreamable());
					// Type checking must come before optimisation, and both before slot
					// allocation, because slots are assigned on the final optimised body.
					Expression exp = @base.getBody().typeCheck(visitor, cisi);
					@base.setBody(ExpressionTool.optimizeComponentBody(exp, compilation, visitor, cisi, false));
					Actor.allocateBindingSlotsRecursive(xslTemplate.getPackageData(), _mode, @base.getBody(), _mode.getDeclaringComponent().getComponentBindings());
					// Local slots are numbered from the frame's current variable count, so slots
					// already in the stack frame map keep their numbers.
					ExpressionTool.allocateSlots(@base.getBody(), @base.getStackFrameMap().getNumberOfVariables(), @base.getStackFrameMap());
					if (_mode.isDeclaredStreamable())
					{
						java.util.ArrayList reasons = new java.util.ArrayList();
						if (!((TemplateRuleEE) @base).isActuallyStreamable(reasons))
						{
							string err = "Template rule is not streamable";
							java.util.Iterator iter = ((java.util.List) reasons).iterator();
							while (iter.hasNext())
							{
								string reason = (string) iter.next();
								err = err + "\n  * " + reason;
							}

							// The message lists every reason on its own line, for example
							// "Template rule is not streamable\n  * The match pattern is not
							// motionless". A streamable body whose sweep is consuming gets its
							// inversion built eagerly in the branch after this.
							throw new XPathException(err, "XTSE3430", (Location) @base);
						}
						else if ((object) Streamability.getSweep(@base.getBody()) == (object) Sweep.CONSUMING)
						{
							((TemplateRuleEE) @base).makeInversion();
						}
					}
				}
				catch (XPathException err)
				{
					// The body becomes an error expression and firstTime is cleared before
					// rethrowing, so the rule reports the error when evaluated and init does not
					// try to compile again.
					@base.setBody(new ErrorExpression(err));
					firstTime = false;
					throw;
				}

				firstTime = false;
			}
		}

		private Compilation compilation;
		private XSLTemplate xslTemplate;
		private ComponentDeclaration decl;
		private StructuredQName modeName;
		private bool firstTime;
	}
}
