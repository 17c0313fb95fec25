/*
 * Generates the push-mode code shared by element constructors: it may wrap the current receiver in
 * a type stripper, validator or on-empty handler, then emits startElement, namespace output,
 * content and endElement against whichever receiver is current. Subclasses supply the element name
 * through pushNodeName, which must leave a NodeName on the operand stack, along with namespace
 * output and an identifying annotation. Each wrapper is registered with pushNewReceiverInfo, so
 * later generateGetReceiver calls load it, and compileToPush pops the same number of receiver
 * infos at the end to restore the enclosing receiver.
 */
using com.weldelia.bytecode.util;
using ikvm.@internal;
using java.lang;
using org.objectweb.asm;
using org.objectweb.asm.commons;
namespace com.weldelia.bytecode
{
	public abstract class ElementCreatorCompiler : ToPushCompiler
	{
		/// <summary>
		/// If the current receiver uses type annotations, it is wrapped as a TreeReceiver around a
		/// SkipValidator around the old receiver; otherwise the same receiver is reused, and in
		/// both cases it is pushed as a new receiver info that the caller must pop.
		/// </summary>
		protected internal static void addTypeStripper(CompilerService compiler)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo label = currentMethod.newLabel("noStripNeeded");
			LabelInfo label2 = currentMethod.newLabel("returnReceiver");
			compiler.generateGetReceiver();
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "usesTypeAnnotations", new Class[0]);
			currentGenerator.ifFalse(label);
			// The outer TreeReceiver is allocated first and the inner SkipValidator is built on
			// top of it, so the SkipValidator becomes the argument of the TreeReceiver
			// constructor.
			currentGenerator.newInstance(ClassLiteral<net.sf.saxon.@event.TreeReceiver>.Value);
			currentGenerator.dup();
			currentGenerator.newInstance(ClassLiteral<com.weldelia.validate.SkipValidator>.Value);
			currentGenerator.dup();
			compiler.generateGetReceiver();
			currentGenerator.invokeConstructor(ClassLiteral<com.weldelia.validate.SkipValidator>.Value, new Class[]
			{
				ClassLiteral<net.sf.saxon.@event.Receiver>.Value
			});
			currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.@event.TreeReceiver>.Value, new Class[]
			{
				ClassLiteral<net.sf.saxon.@event.Receiver>.Value
			});
			currentGenerator.goTo(label2);
			currentMethod.placeLabel(label);
			compiler.generateGetReceiver();
			currentMethod.placeLabel(label2);
			compiler.pushNewReceiverInfo(currentGenerator);
		}

		public ElementCreatorCompiler()
		{
		}

		public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			identifyExpression(compiler, expression, "push");
			ExpressionCompiler.visitAnnotation(compiler, "ElementCreator-push");
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			net.sf.saxon.expr.instruct.ElementCreator elementCreator = (net.sf.saxon.expr.instruct.ElementCreator)expression;
			// The schema type passed to startElement is fixed while generating code: one
			// validation action value selects AnyType, every other value selects Untyped.
			object obj = (elementCreator.getValidationAction() == 3) ? net.sf.saxon.type.AnyType.getInstance() : net.sf.saxon.type.Untyped.getInstance();
			// num counts the receiver infos pushed below and sets how many are popped at the end;
			// num2 is -1 here, so the element name is produced by pushNodeName.
			int num = 0;
			int num2 = -1;
			// Without type preservation exactly one receiver info is pushed on either path,
			// matching the single increment of num.
			if (!elementCreator.isPreservingTypes())
			{
				num++;
				if (elementCreator.getValidationAction() == 4)
				{
					ElementCreatorCompiler.addTypeStripper(compiler);
				}
				else
				{
					// Builds configuration.getElementValidator(receiver, options, locationId),
					// where options is a copy of the static validation options whose top-level
					// element is set to the computed name, so pushNodeName emits its code a second
					// time for startElement.
					compiler.generateGetContext();
					currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new Class[0]);
					compiler.generateGetReceiver();
					currentGenerator.newInstance(ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value);
					currentGenerator.dup();
					ExpressionCompiler.allocateStatic(compiler, elementCreator.getValidationOptions());
					currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value, new Class[]
					{
						ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value
					});
					currentGenerator.dup();
					pushNodeName(compiler, elementCreator);
					currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value, "setTopLevelElement", new Class[]
					{
						ClassLiteral<net.sf.saxon.om.NodeName>.Value
					});
					currentGenerator.push(expression.getLocationId());
					currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "getElementValidator", new Class[]
					{
						ClassLiteral<net.sf.saxon.@event.SequenceReceiver>.Value,
						ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value,
						Integer.TYPE
					});
					// The validator is held in a local and compared by identity with the current
					// receiver; a different object is wrapped in a TreeReceiver, while an
					// identical one leads to the current receiver being pushed again.
					int num3 = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.@event.Receiver>.Value);
					currentGenerator.storeLocal(num3);
					currentGenerator.loadLocal(num3);
					compiler.generateGetReceiver();
					LabelInfo label = currentMethod.newLabel("sameReceiver");
					LabelInfo label2 = currentMethod.newLabel("doneReceiver");
					currentGenerator.ifSameObject(label);
					((GeneratorAdapter)currentGenerator).newInstance(Type.getType(ClassLiteral<net.sf.saxon.@event.TreeReceiver>.Value));
					currentGenerator.dup();
					currentGenerator.loadLocal(num3);
					currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.@event.TreeReceiver>.Value, new Class[]
					{
						ClassLiteral<net.sf.saxon.@event.Receiver>.Value
					});
					currentGenerator.goTo(label2);
					currentMethod.placeLabel(label);
					compiler.generateGetReceiver();
					currentMethod.placeLabel(label2);
					compiler.pushNewReceiverInfo(currentGenerator);
					currentMethod.releaseLocal(num3);
				}
			}
			if (elementCreator.getOnEmpty() != null)
			{
				// The on-empty handler wraps the current receiver together with the static
				// on-empty expression and the dynamic context, adding one more receiver info to
				// pop.
				currentGenerator.newInstance(ClassLiteral<net.sf.saxon.@event.OnEmptyHandler>.Value);
				currentGenerator.dup();
				compiler.generateGetReceiver();
				ExpressionCompiler.allocateStatic(compiler, elementCreator.getOnEmpty());
				compiler.generateGetContext();
				currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.@event.OnEmptyHandler>.Value, new Class[]
				{
					ClassLiteral<net.sf.saxon.@event.Receiver>.Value,
					ClassLiteral<net.sf.saxon.expr.Expression>.Value,
					ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
				});
				compiler.pushNewReceiverInfo(currentGenerator);
				num++;
			}
			LabelInfo label3 = currentMethod.newLabel("nonNullSystemId");
			// The base URI is written as the system ID only when the receiver reports none, so an
			// existing system ID is kept.
			if (elementCreator.getBaseURI() != null)
			{
				compiler.generateGetReceiver();
				currentGenerator.showObject(compiler, "Receiver: ");
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "getSystemId", new Class[0]);
				currentGenerator.ifNonNull(label3.label());
				compiler.generateGetReceiver();
				currentGenerator.push(elementCreator.getBaseURI());
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "setSystemId", new Class[]
				{
					ClassLiteral<string>.Value
				});
				currentMethod.placeLabel(label3);
			}
			net.sf.saxon.expr.Expression contentExpression = elementCreator.getContentExpression();
			int locationId = expression.getLocationId();
			// The property flags for startElement are built from the namespace-inheritance
			// settings, one bit for isInheritNamespaces and one for isInheritFromParent.
			int num4 = elementCreator.isInheritNamespaces() ? 0 : 128;
			if (!elementCreator.isInheritFromParent())
			{
				num4 |= 65536;
			}
			compiler.generateGetReceiver();
			if (num2 == -1)
			{
				pushNodeName(compiler, expression);
			}
			else
			{
				currentGenerator.loadLocal(num2);
			}
			ExpressionCompiler.allocateStatic(compiler, obj);
			currentGenerator.push(locationId);
			currentGenerator.push(num4);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "startElement", new Class[]
			{
				ClassLiteral<net.sf.saxon.om.NodeName>.Value,
				ClassLiteral<net.sf.saxon.type.SchemaType>.Value,
				Integer.TYPE,
				Integer.TYPE
			});
			outputNamespaceNodes(compiler, expression);
			// An empty-sequence content literal generates no content code, but endElement is still
			// emitted, so empty elements are still closed.
			if (!net.sf.saxon.expr.Literal.isEmptySequence(contentExpression))
			{
				compiler.compileToPush(contentExpression);
			}
			compiler.generateGetReceiver();
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "endElement", new Class[0]);
			// Popping exactly num entries restores the receiver that was current on entry, e.g.
			// two pops when types are not preserved and an on-empty handler was added.
			for (int i = 0; i < num; i++)
			{
				compiler.popReceiverInfo();
			}
			currentMethod.releaseLocal(num2);
		}

		public abstract void identifyExpression(CompilerService cs, net.sf.saxon.expr.Expression e, string str);

		protected internal abstract void pushNodeName(CompilerService cs, net.sf.saxon.expr.Expression e);

		/// <summary>
		/// Default emits nothing; subclasses override it when namespace nodes must follow
		/// startElement.
		/// </summary>
		protected internal virtual void outputNamespaceNodes(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
	}
}
