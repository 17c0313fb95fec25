/*
 * Generates bytecode that writes an element constructor's events to the current receiver. When
 * types are not preserved, it first stacks an extra receiver over the current one: a type
 * stripper, or a validator from the configuration. It then optionally sets the receiver's system
 * ID and emits startElement, namespace nodes, the content and endElement through whichever
 * receiver is current. Finally it pops the receiver layers it added. Subclasses decide how the
 * expression is identified and how its node name is pushed.
 */
using System;

namespace com.weldelia.ee.bytecode
{
	using Expression = net.sf.saxon.expr.Expression;
	using ElementCreator = net.sf.saxon.expr.instruct.ElementCreator;
	using ParseOptions = net.sf.saxon.lib.ParseOptions;
	using Validation = net.sf.saxon.lib.Validation;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using SkipValidator = com.weldelia.ee.validate.SkipValidator;
	using Receiver = net.sf.saxon.@event.Receiver;
	using TreeReceiver = net.sf.saxon.@event.TreeReceiver;
	using Configuration = net.sf.saxon.Configuration;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Literal = net.sf.saxon.expr.Literal;
	using Location = net.sf.saxon.expr.parser.Location;
	using NodeName = net.sf.saxon.om.NodeName;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using AnyType = net.sf.saxon.type.AnyType;
	using Untyped = net.sf.saxon.type.Untyped;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	/// <summary>
	/// An element creator compiler compiles an element constructor into code that pushes the start tag,
	/// the namespaces, the content and the end tag to the current receiver, validating or stripping
	/// type annotations where required.
	/// </summary>
	public abstract class ElementCreatorCompiler : ToPushCompiler
	{

		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo meth = compiler.getCurrentMethod();
			identifyExpression(compiler, expression, "push");
			visitAnnotation(compiler, "ElementCreator-push");
			visitLineNumber(compiler, g, expression);

			// Counts the receivers registered with pushNewReceiverInfo. The loop after endElement
			// pops this many, so later code writes to the receiver that was current before this
			// element. Only one branch can increment it, so it is 0 or 1.
			int consumed = 0;

			ElementCreator e = (ElementCreator) expression;
			// The annotation passed to startElement is AnyType only under PRESERVE; under every
			// other validation mode the element starts as Untyped.
			SchemaType type = e.getValidationAction() == Validation.PRESERVE ? AnyType.getInstance() : Untyped.getInstance();

			// For each receiver class (e.g. validator and/or type stripper) we push an instance
			// on the stack to act as receiver for the following events

			int nodeNameLocal = -1;

			// When types are not preserved, events must pass through an extra receiver: a type
			// stripper for STRIP, and a validator for any other mode.
			if (!e.isPreservingTypes())
			{
				++consumed;
				if (e.getValidationAction() == Validation.STRIP)
				{
					addTypeStripper(compiler);
				}
				else
				{
					// Builds the arguments of Configuration.getElementValidator(receiver, options,
					// location): the configuration, the current receiver, and a new ParseOptions
					// copied from the expression's static validation options.
					compiler.generateGetContext();
					g.invokeInstanceMethod(typeof(XPathContext), "getConfiguration");

					compiler.generateGetReceiver();

					g.newInstance(typeof(ParseOptions));
					g.dup();
					allocateStatic(compiler, e.getValidationOptions());
					g.invokeConstructor(typeof(ParseOptions), typeof(ParseOptions));
					g.dup();
					// The node name is computed once and kept in nodeNameLocal, so startElement
					// reloads it instead of running pushNodeName again. Its structured QName is
					// set as the options' top-level element.
					pushNodeName(compiler, e);
					nodeNameLocal = meth.allocateLocal(typeof(NodeName));
					g.dup();
					g.storeLocal(nodeNameLocal);
					g.invokeInstanceMethod(typeof(NodeName), "getStructuredQName");
					g.invokeInstanceMethod(typeof(ParseOptions), "setTopLevelElement", typeof(StructuredQName));
					allocateStatic(compiler, e.getLocation());
					g.invokeInstanceMethod(typeof(Configuration), "getElementValidator", typeof(Receiver), typeof(ParseOptions), typeof(Location));
					int receiver = meth.allocateLocal(typeof(Receiver));
					g.storeLocal(receiver);
					g.loadLocal(receiver);
					compiler.generateGetReceiver();
					LabelInfo sameReceiver = meth.newLabel("sameReceiver");
					LabelInfo doneReceiver = meth.newLabel("doneReceiver");
					// If the configuration returns the current receiver itself, that receiver is
					// pushed again; otherwise the validator is wrapped in a new TreeReceiver.
					// Either way exactly one receiver is left for pushNewReceiverInfo.
					g.ifSameObject(sameReceiver);
					// create a new receiver, different from the current provider
					g.newInstance(org.objectweb.asm.Type.getType(typeof(TreeReceiver)));
					g.dup();
					g.loadLocal(receiver);
					g.invokeConstructor(typeof(TreeReceiver), typeof(Receiver));
					g.goTo(doneReceiver);
					// provider already the current receiver, just load a copy
					meth.placeLabel(sameReceiver);
					compiler.generateGetReceiver();
					meth.placeLabel(doneReceiver);

					// NOTE: by now a new receiver is on the stack on top of the expression receiver
					compiler.pushNewReceiverInfo(g);
					meth.releaseLocal(receiver);
				}
			}

			// With a static base URI, the receiver's system ID is set to it only when getSystemId
			// returns null, so an existing ID is never overwritten.
			LabelInfo nonNullSystemId = meth.newLabel("nonNullSystemId");
			if (e.getStaticBaseURIString() != null)
			{
				compiler.generateGetReceiver();
				g.showObject(compiler, "Receiver: ");
				g.invokeInstanceMethod(typeof(Receiver), "getSystemId");
				g.ifNonNull(nonNullSystemId.label());
				// if (receiver.getSystemId() == null)
				visitAnnotation(compiler, "ElementCreator-setting system ID to " + e.getStaticBaseURIString());
				compiler.generateGetReceiver();
				g.push(e.getStaticBaseURIString());
				g.invokeInstanceMethod(typeof(Receiver), "setSystemId", typeof(string));

				meth.placeLabel(nonNullSystemId);
			}

			Expression contentExpression = e.getContentExpression();

			Location eLoc = expression.getLocation();

			// Bits used: 1<<7 indicates not to inherit namespaces to the children,
			// and 1<<16 indicates not to take namespaces from the parent.
			int properties = e.isInheritNamespacesToChildren() ? 0 : unchecked(1<<7);
			// Example: with neither inheritance option, properties is 128 | 65536 = 65664; with
			// both, it stays 0.
			if (!e.isInheritNamespacesFromParent())
			{
				properties |= 65536;
			}

			compiler.generateGetReceiver();

			if (nodeNameLocal == -1)
			{
				pushNodeName(compiler, expression);
			}
			else
			{
				g.loadLocal(nodeNameLocal);
			}

			allocateStatic(compiler, type);
			allocateStatic(compiler, eLoc);
			g.push(properties);

			g.invokeInstanceMethod(typeof(Receiver), "startElement", typeof(NodeName), typeof(SchemaType), typeof(Location), typeof(int));

			// Namespace nodes go after the start tag and before any content.
			outputNamespaceNodes(compiler, expression);

			// Content that is statically the empty sequence generates no code, so the end tag
			// follows the start tag directly.
			if (!Literal.isEmptySequence(contentExpression))
			{
				compiler.compileToPush(contentExpression);
			}

			compiler.generateGetReceiver();
			g.invokeInstanceMethod(typeof(Receiver), "endElement");

			for (int i = 0; i < consumed; ++i)
			{
				compiler.popReceiverInfo();
			}
			meth.releaseLocal(nodeNameLocal);
		}

		public abstract void identifyExpression(CompilerService cs, Expression e, string str);

		/// <summary>
		/// Must leave the element's NodeName on the operand stack. The validation branch duplicates
		/// and stores it before reading its structured QName.
		/// </summary>
		protected internal abstract void pushNodeName(CompilerService cs, Expression e);

		/// <summary>
		/// Leaves a receiver on the stack and registers it as current. If the current receiver uses
		/// type annotations, it is wrapped as new TreeReceiver(new SkipValidator(receiver));
		/// otherwise the current receiver is reused.
		/// </summary>
		protected internal static void addTypeStripper(CompilerService compiler)
		{
			        Generator g = compiler.getCurrentGenerator();
			        GeneratedMethodInfo meth = compiler.getCurrentMethod();
			        LabelInfo noStripNeeded = meth.newLabel("noStripNeeded");
			        LabelInfo returnReceiver = meth.newLabel("returnReceiver");

			        // PushCompilers leave the input pushed on the stack instead of consuming it.
			        compiler.generateGetReceiver();
			        g.invokeInstanceMethod(typeof(Receiver), "usesTypeAnnotations");
			        g.ifFalse(noStripNeeded);

			        g.newInstance(typeof(TreeReceiver));
			        g.dup();
			        g.newInstance(typeof(SkipValidator));
			        g.dup();
			        compiler.generateGetReceiver();
			        g.invokeConstructor(typeof(SkipValidator), typeof(Receiver));

			       g.invokeConstructor(typeof(TreeReceiver), typeof(Receiver));
			       g.goTo(returnReceiver);

			        // Pushing the existing receiver again keeps the stack shape the same on both
			        // paths.
			        meth.placeLabel(noStripNeeded);
			        compiler.generateGetReceiver();

			        meth.placeLabel(returnReceiver);
				compiler.pushNewReceiverInfo(g);
		}

		protected internal virtual void outputNamespaceNodes(CompilerService compiler, Expression expression)
		{
			// no action
		}
	}
}
