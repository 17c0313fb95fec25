/*
 * Emits JVM bytecode for an attribute whose name is fixed at compile time, in two forms:
 * compileToPush sends it to the current receiver, and compileToItem builds a standalone Orphan
 * node. Both compile the content to a CharSequence, with empty content becoming an empty string,
 * and then emit validation chosen at compile time. A known simple type is checked through
 * validateContent, while strict or lax validation calls Configuration.validateAttribute. The two
 * validation helpers depend on the operand-stack layout their callers leave, and they leave the
 * stack in the shape that the following call consumes.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode.util;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;
namespace com.weldelia.bytecode
{
	public class FixedAttributeCompiler : ToPushCompiler
	{
		/// <summary>
		/// Emits validation for a value on top of the stack, which compileToPush leaves as
		/// receiver, name, type, value. With a schema type, the value is checked and kept. With
		/// strict or lax validation, the type slot is replaced by the type that validateAttribute
		/// returns. With neither, no code is emitted and the stack is unchanged.
		/// </summary>
		[LineNumberTable(new byte[] { 31, 103, 135, 235, 69, 102, 108, 102, 107, 113, 159, 15, 108, 108, 108, 140, 135, 247, 76, 103, 140, 250, 72, 134, 140, 134, 100, 103, 113, 159, 1, 167, 134, 172, 108, 108, 109, 143, 103, 127, 15, 135, 134, 134, 134, 134, 109, 168, 232, 71, 158, 102, 123, 158, 102, 103, 158, 102, 103, 158, 134, 168 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void  generateAttributeValidationPushCode(CompilerService compiler, ValidatingInstruction instr, int nameCode, int nameCodeVar)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			if (instr.getSchemaType() != null)
			{
				g.dup();
				ExpressionCompiler.allocateStatic(compiler, instr.getSchemaType());
				g.swap();
				ExpressionCompiler.allocateStatic(compiler, DummyNamespaceResolver.getInstance());
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
				// The stack goes from value to value, type, value, resolver, rules, so the call
				// consumes the copy of the value and leaves value and result.
				g.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "validateContent", new java.lang.Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<NamespaceResolver>.Value, ClassLiteral<ConversionRules>.Value });
				LabelInfo fail = methodInfo.newLabel("valFail");
				LabelInfo success = methodInfo.newLabel("valSuccess");
				// A non-null result from validateContent means the value failed validation, so the
				// code branches to an XTTE1540 type error. A null result jumps past the throw with
				// only the value left on the stack.
				g.ifNonNull(fail.label());
				((org.objectweb.asm.commons.GeneratorAdapter) g).goTo(success.label());
				methodInfo.placeLabel(fail);
				ExpressionCompiler.throwXPathException(compiler, "Invalid attribute", "XTTE1540", (javax.xml.transform.SourceLocator) (Expression) (object) instr, true);
				methodInfo.placeLabel(success);
				g.showMessage(compiler, "Attribute validation succeeded");
			}
			else if (instr.getValidationAction() == Validation.STRICT || instr.getValidationAction() == Validation.LAX)
			{
				g.dup();
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
				g.swap();
				// A nameCode of -1 means the name is not a compile-time constant, so the code
				// computes it at run time from the NodeName in local nameCodeVar using the
				// configuration's name pool.
				if (nameCode == - 1)
				{
					g.loadLocal(nameCodeVar);
					ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getNamePool());
					g.invokeInstanceMethod(ClassLiteral<NodeName>.Value, "allocateNameCode", new java.lang.Class[] { ClassLiteral<NamePool>.Value });
				}
				else
				{
					g.push(nameCode);
				}
				// The swap gives the argument order value, config, nameCode, value, action, which
				// validateAttribute(int, CharSequence, int) expects on the Configuration.
				g.swap();
				g.push(instr.getValidationAction());
				LabelInfo startTry = methodInfo.newLabel("L0");
				LabelInfo endTry = methodInfo.newLabel("L1");
				LabelInfo handler = methodInfo.newLabel("L2");
				// Only the validateAttribute call lies between startTry and endTry, so only a
				// ValidationException from that call reaches the handler.
				g.visitTryCatchBlock(startTry, endTry, handler, "net/sf/saxon/type/ValidationException");
				methodInfo.placeLabel(startTry);
				g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "validateAttribute", new java.lang.Class[] { java.lang.Integer.TYPE, ClassLiteral<CharSequence>.Value, java.lang.Integer.TYPE });
				methodInfo.placeLabel(endTry);
				// Starting from receiver, name, type, value, result, the dupX2, pop, swap, pop
				// sequence gives receiver, name, result, value. The returned type replaces the
				// original type argument and the value stays on top.
				g.dupX2();
				g.pop();
				g.swap();
				g.pop();
				LabelInfo end = methodInfo.newLabel("end");
				g.goTo(end);
				// On entry to the handler, the JVM leaves only the caught exception on the stack.
				// It is converted to an XPathException, and each dup keeps that exception
				// available for the next setter and for the final throw.
				methodInfo.placeLabel(handler);
				g.invokeStaticMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "makeXPathException", new java.lang.Class[] { ClassLiteral<javax.xml.transform.TransformerException>.Value });
				g.dup();
				// The error code depends on the mode: strict validation uses XTTE1510 and lax uses
				// XTTE1515.
				if (instr.getValidationAction() == Validation.STRICT)
				{
					g.push("XTTE1510");
				}
				else
				{
					g.push("XTTE1515");
				}
				g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "maybeSetErrorCode", new java.lang.Class[] { ClassLiteral<System.String>.Value });
				g.dup();
				ExpressionCompiler.allocateStatic(compiler, instr);
				g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "maybeSetLocation", new java.lang.Class[] { ClassLiteral<javax.xml.transform.SourceLocator>.Value });
				g.dup();
				g.push(true);
				g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsTypeError", new java.lang.Class[] { java.lang.Boolean.TYPE });
				g.throwException();
				methodInfo.placeLabel(end);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort) 29)]
		public FixedAttributeCompiler():base()
		{
		}

		/// <summary>
		/// Validates the Orphan on top of the stack as compileToItem leaves it, and sets its type
		/// annotation. The Orphan stays on top on every path that does not throw.
		/// </summary>
		[LineNumberTable(new byte[]{ 160, 126, 103, 135, 107, 109, 183, 102, 118, 108, 102, 107, 113, 255, 15, 76, 108, 108, 108, 140, 135, 146, 103, 140, 102, 108, 126, 133, 245, 70, 134, 134, 140, 134, 134, 150, 134, 150, 140, 159, 15, 223, 1, 102, 104, 142, 166, 158})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void  validateOrphanAttribute(CompilerService compiler, AttributeCreator attCreator)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			if (attCreator.getSchemaType() != null)
			{
				// This check runs at compile time, so a namespace-sensitive type makes the
				// generated code throw XTTE1545 unconditionally.
				if (attCreator.getSchemaType().isNamespaceSensitive())
				{
					ExpressionCompiler.throwXPathException(compiler, "Cannot validate a parentless attribute whose content is namespace-sensitive", "XTTE1545", (javax.xml.transform.SourceLocator) attCreator, true);
				}
				else
				{
					// Stack trace for this branch: orphan, orphan, value, type, value, resolver,
					// rules, then orphan, result after validateContent. The validateContent call
					// and the null test follow the same rules as the push path.
					g.dup();
					g.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new java.lang.Class[] {  });
					ExpressionCompiler.allocateStatic(compiler, attCreator.getSchemaType());
					g.swap();
					ExpressionCompiler.allocateStatic(compiler, DummyNamespaceResolver.getInstance());
					ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
					g.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "validateContent", new java.lang.Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<NamespaceResolver>.Value, ClassLiteral<ConversionRules>.Value });
					
					LabelInfo fail = methodInfo.newLabel("valFail");
					LabelInfo success = methodInfo.newLabel("valSuccess");
					g.ifNonNull(fail.label());
					((org.objectweb.asm.commons.GeneratorAdapter) g).goTo(success.label());
					methodInfo.placeLabel(fail);
					ExpressionCompiler.throwXPathException(compiler, "Invalid attribute", "XTTE1540", (javax.xml.transform.SourceLocator) attCreator, true);
					methodInfo.placeLabel(success);
					g.showMessage(compiler, "Attribute validation succeeded");
					// Once validation succeeds, the schema type becomes the annotation. The dup
					// keeps the Orphan after setTypeAnnotation consumes one copy.
					g.dup();
					ExpressionCompiler.allocateStatic(compiler, attCreator.getSchemaType());
					g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new java.lang.Class[] { ClassLiteral<SchemaType>.Value });
				}
			}
			else if (attCreator.getValidationAction() == Validation.STRICT || attCreator.getValidationAction() == Validation.LAX)
			{
				// Stack trace: o, o, o, config, then o, o, config, o, o, then o, o, config,
				// nameCode, value, action. After validateAttribute the stack is o, o, type, and
				// setTypeAnnotation leaves o.
				g.dup();
				g.dup();
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
				g.swap();
				g.dup();
				g.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNameCode", new java.lang.Class[] {  });
				g.swap();
				g.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new java.lang.Class[] {  });
				g.push(attCreator.getValidationAction());
				// No try/catch block is emitted here, so any exception from validateAttribute
				// propagates unchanged.
				g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "validateAttribute", new java.lang.Class[] { java.lang.Integer.TYPE, ClassLiteral<CharSequence>.Value, java.lang.Integer.TYPE });
				g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new java.lang.Class[] { ClassLiteral<SchemaType>.Value });
			}
			else
			{
				// In this branch the dup and the pushed annotation are consumed by
				// setTypeAnnotation, leaving one Orphan on the stack.
				g.dup();
				if (attCreator.getSchemaType() != null)
				{
					ExpressionCompiler.allocateStatic(compiler, attCreator.getSchemaType());
				}
				else
				{
					g.pushNull();
				}
				g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new java.lang.Class[] { ClassLiteral<SchemaType>.Value });
			}
		}
		
		[LineNumberTable(new byte[]{ 160, 81, 113})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void  pushNodeName(CompilerService compiler, Expression expression)
		{
			ExpressionCompiler.allocateStatic(compiler, ((FixedAttribute) (object) expression).getAttributeName());
		}
		
		/// <summary>
		/// Pushes the receiver and then the arguments for Receiver.attribute: name, type, value,
		/// locationId and options.
		/// </summary>
		[LineNumberTable(new byte[]{ 159, 177, 103, 103, 103, 103, 104, 104, 104, 168, 102, 103, 104, 100, 142, 213, 145, 142, 115, 222, 104, 104, 127, 31})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  compileToPush(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			FixedAttribute attCreator = (FixedAttribute) (object) expression;
			Expression select = attCreator.getContentExpression();
			ExpressionCompiler.visitLineNumber(compiler, g, expression);
			
			// The name is evaluated once during compilation with a null context and stored as a
			// static constant.
			NodeName nameVal = attCreator.evaluateNodeName((XPathContext) null);
			int options = attCreator.getOptions();
			int locationId = attCreator.getLocationId();
			compiler.generateGetReceiver();
			
			ExpressionCompiler.allocateStatic(compiler, nameVal);
			SimpleType type = attCreator.getSchemaType();
			// When there is no schema type, UNTYPED_ATOMIC takes the type slot. Strict or lax
			// validation can still replace it.
			if (type != null)
			{
				ExpressionCompiler.allocateStatic(compiler, attCreator.getSchemaType());
			}
			else
			{
				g.getStaticField(ClassLiteral<BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<BuiltInAtomicType>.Value);
			}
			compiler.compileToPrimitive(select, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			// The name code is taken from the constant name, so the -1 run-time path and
			// nameCodeVar are not used here.
			generateAttributeValidationPushCode(compiler, attCreator, nameVal.getNameCode(), - 1);
			// When the low 20 bits of the name code equal 388, the validated value is
			// whitespace-collapsed before it is passed to the receiver.
			if ((nameVal.getNameCode() & 0xfffff) == 388)
			{
				g.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "collapseWhitespace", new java.lang.Class[] { ClassLiteral<CharSequence>.Value });
			}
			g.push(locationId);
			g.push(options);
			g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "attribute", new java.lang.Class[] { ClassLiteral<NodeName>.Value, ClassLiteral<SimpleType>.Value, ClassLiteral<CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE });
		}
		
		/// <summary>
		/// Builds an Orphan on the stack and fills it in through setters. Each setter is preceded
		/// by a dup so that one Orphan remains. It is then validated and left as the resulting
		/// item.
		/// </summary>
		[LineNumberTable(new byte[]{ 160, 87, 103, 103, 102, 118, 108, 103, 103, 168, 107, 102, 108, 217, 102, 103, 222, 102, 104, 222, 102, 114, 158, 167})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			compiler.generateGetContext();
			g.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new java.lang.Class[] {  });
			int config = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.Configuration>.Value);
			g.storeLocal(config);
			
			FixedAttribute attCreator = (FixedAttribute) (object) expression;
			Expression select = attCreator.getContentExpression();
			
			g.newInstance(ClassLiteral<Orphan>.Value);
			g.dup();
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
			g.invokeConstructor(ClassLiteral<Orphan>.Value, new java.lang.Class[] { ClassLiteral<net.sf.saxon.Configuration>.Value });
			g.dup();
			g.push(2);
			g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeKind", new java.lang.Class[] { java.lang.Short.TYPE });
			g.dup();
			pushNodeName(compiler, expression);
			g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeName", new java.lang.Class[] { ClassLiteral<NodeName>.Value });
			g.dup();
			compiler.compileToPrimitive(select, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			g.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setStringValue", new java.lang.Class[] { ClassLiteral<CharSequence>.Value });
			// This call requires the fully populated Orphan on top of the stack, because its
			// validation reads the string value and name code from it.
			validateOrphanAttribute(compiler, attCreator);
		}
	}
}
