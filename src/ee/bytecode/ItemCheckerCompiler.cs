/*
 * Generates bytecode that checks items of an expression's result against a required item type and
 * raises a dynamic error naming the actual type on a mismatch. compileToItem inlines the check for
 * a single item. compileToIterator builds, once per expression, a subclass of
 * OneToOneMappingIterator whose map method runs the same check on every item. generateItemCheck is
 * the shared core: it expects the item on the operand stack and leaves it there unchanged on
 * success. It uses a direct instanceof test for common types and ItemType.matches for the rest.
 */
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.bytecode{using com.weldelia.ee.bytecode.iter;using com.weldelia.ee.bytecode.util;using net.sf.saxon.@event;using net.sf.saxon.expr;using net.sf.saxon.expr.instruct;using net.sf.saxon.expr.parser;using net.sf.saxon.expr.sort;using net.sf.saxon.functions;using net.sf.saxon.lib;using net.sf.saxon.om;using net.sf.saxon.pattern;using net.sf.saxon.pull;using net.sf.saxon.query;using net.sf.saxon.regex;using net.sf.saxon.style;using net.sf.saxon.tree.iter;using net.sf.saxon.tree.tiny;using net.sf.saxon.type;using net.sf.saxon.value;using net.sf.saxon.z;using System;using System.Collections.Generic;using IKVM.Attributes;using IKVM.Runtime;using ikvm.@internal;using ikvm.runtime;using net.sf.saxon;using org.objectweb.asm;using org.objectweb.asm.commons;using javax.xml.transform;using Type = org.objectweb.asm.Type;using Class = java.lang.Class;


// Compile an ItemChecker, an expression that checks dynamically that the runtime
	// value of an expression is an instance of a given item type
	public class ItemCheckerCompiler : ToIteratorCompiler
	{
		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 177, 103, 103, 103, 103, 103, 104, 109, 99, 
			132, 109, 102, 141, 104, 104, 114, 100, 138
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			var itemChecker = (ItemChecker) expression;
			Expression baseExpression = itemChecker.getBaseExpression();
			compiler.compileToItem(baseExpression);
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// When the base expression may be empty, a null result skips the check and stays on
			// the stack as the empty result.
			int allowsEmpty = Cardinality.allowsZero(baseExpression.getCardinality()) ? 1 : 0;
			LabelInfo labelInfo = null;
			if (allowsEmpty != 0)
			{
				labelInfo = currentMethod.newLabel("ok");
				currentGenerator.dup();
				currentGenerator.ifNull(labelInfo.label());
			}
			ItemType requiredType = itemChecker.getRequiredType();
			RoleDiagnostic roleLocator = itemChecker.getRoleLocator();
			// On the check's success path the item remains on the stack as this expression's
			// value.
			generateItemCheck(compiler, currentGenerator, requiredType, roleLocator, expression.getLocation());
			if (labelInfo != null)
			{
				currentMethod.placeLabel(labelInfo);
			}
		}

		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[]
		{
			9, 103, 107, 104, 99, 110, 136, 103, 118, 107, 
			102, 113, 104, 102, 127, 9
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "ItemCheckerCompiler");
			// The generated iterator class is cached per expression, so compiling the same
			// expression again reuses one class.
			Class compiledClass = compiler.getCompiledClass(expression);
			if (compiledClass == null)
			{
				compiledClass = generateItemCheckingIterator(compiler, (ItemChecker) expression);
				compiler.setCompiledClass(expression, compiledClass);
			}
			// allocateStatic leaves the class object on the stack, and newInstance creates the
			// iterator. The dup keeps one reference as the result after setSequence consumes the
			// other along with the base iterator and the context.
			ExpressionCompiler.allocateStatic(compiler, compiledClass);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Class>.Value, "newInstance", new Class[0]);
			currentGenerator.checkClass(ClassLiteral<OneToOneMappingIterator>.Value);
			currentGenerator.dup();
			compiler.compileToIterator(((ItemChecker) expression).getBaseExpression());
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<OneToOneMappingIterator>.Value, "setSequence", new Class[]
			{
				ClassLiteral<SequenceIterator>.Value,
				ClassLiteral<XPathContext>.Value
			});
		}

		[LineNumberTable(new byte[]
		{
			90, 103, 108, 98, 102, 104, 117, 109, 117, 109, 
			108, 102, 112, 102, 112, 102, 113, 108, 109, 117, 
			109, 117, 109, 117, 109, 114, 109, 146, 103, 102, 
			103, 104, 136, 191, 7, 103, 99, 135, 106, 102, 
			126, 159, 6, 8, 165, 105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void generateItemCheck(CompilerService compiler, Generator generator, ItemType requiredType, RoleDiagnostic roleLocator, SourceLocator locator)
		{
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo okLabel = currentMethod.newLabel("ok");
			LabelInfo errorLabel = null;
			// This dup keeps the original item below the test result, so after ifTrue consumes the
			// boolean the item is still there for the caller or the error path.
			generator.dup();
			// AnyNodeTest is compared by identity and the built-in types with Equals. Each matched
			// type becomes a single instanceOf test on a value class.
			if (requiredType == AnyNodeTest.getInstance())
			{
				generator.instanceOf(Type.getType(ClassLiteral<NodeInfo>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.ANY_ATOMIC))
			{
				generator.instanceOf(Type.getType(ClassLiteral<AtomicValue>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.STRING))
			{
				// xs:string needs two flags: instanceOf StringValue and the negated instanceOf
				// UntypedAtomicValue, each computed from its own copy of the item, with the swap
				// bringing the second copy above the first flag. A plain StringValue gives (1, 1);
				// an item that is both a StringValue and an UntypedAtomicValue gives (1, 0).
				errorLabel = currentMethod.newLabel("errorLab");
				generator.dup();
				generator.instanceOf(Type.getType(ClassLiteral<StringValue>.Value));
				generator.swap();
				generator.instanceOf(Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
				generator.not();
				// With both flags equal the item passes, so a
				// non-StringValue untypedAtomic (0, 0) would pass as well; other combinations go
				// to the error.
				generator.ifICmp(GeneratorAdapter.EQ, okLabel.label());
				// ifICmp has already consumed both flags, so this branch bypasses the shared
				// ifTrue below and goes straight to the error code.
				generator.goTo(errorLabel);
			}
			else if (requiredType.Equals(NumericType.getInstance()))
			{
				generator.instanceOf(Type.getType(ClassLiteral<NumericValue>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.DOUBLE))
			{
				generator.instanceOf(Type.getType(ClassLiteral<DoubleValue>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.FLOAT))
			{
				generator.instanceOf(Type.getType(ClassLiteral<FloatValue>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.INTEGER))
			{
				generator.instanceOf(Type.getType(ClassLiteral<IntegerValue>.Value));
			}
			else if (requiredType.Equals(BuiltInAtomicType.BOOLEAN))
			{
				generator.instanceOf(Type.getType(ClassLiteral<BooleanValue>.Value));
			}
			else
			{
				// For other types, the required type is pushed from a static and swapped under the
				// item copy, then the type hierarchy is pushed. That gives the receiver, item and
				// hierarchy order that ItemType.matches needs.
				ExpressionCompiler.allocateStatic(compiler, requiredType);
				generator.swap();
				Configuration configuration = compiler.getConfiguration();
				TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
				ExpressionCompiler.allocateStatic(compiler, typeHierarchy);
				generator.invokeInstanceMethod(ClassLiteral<ItemType>.Value, "matches", new Class[]
				{
					ClassLiteral<Item>.Value,
					ClassLiteral<TypeHierarchy>.Value
				});
			}
			generator.ifTrue(okLabel);
			if (errorLabel != null)
			{
				currentMethod.placeLabel(errorLabel);
			}
			// On the error path the required-type message is composed at compile time. A copy of
			// the item is turned into its type name at run-time to fill {$1}, and the role
			// locator's error code and the source location go with the error.
			string message = roleLocator.composeRequiredMessage(requiredType);
			generator.dup();
			generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.type.Type>.Value, "displayTypeName", new Class[]
			{
				ClassLiteral<Item>.Value
			});
			compiler.generateParameterizedDynamicError(new MessageTemplate(generator, message + "; actual type is {$1}", -1), roleLocator.getErrorCode(), locator, true);
			currentMethod.placeLabel(okLabel);
		}
		
		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[]
		{
			28, 102, 103, 135, 113, 98, 127, 3, 139, 115, 
			159, 18, 191, 8, 108, 109, 103, 115, 103, 135, 
			108, 109, 110, 107, 105, 103, 159, 1, 137, 104, 
			113, 167, 188, 2, 97, 143, 134, 103, 127, 17
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Class generateItemCheckingIterator(CompilerService compiler, ItemChecker expression)
		{
			// The class limit is checked before any part of a new class is built.
			compiler.checkMaxClassesLimit();
			ItemType requiredType = expression.getRequiredType();
			RoleDiagnostic roleLocator = expression.getRoleLocator();

			var classWriter = new ClassWriter(compiler.getFlags());
			// A unique number keeps each generated class name distinct. The class is declared
			// public in the gen package as a subclass of OneToOneMappingIterator.
			string className = new java.lang.StringBuilder().append("ItemCheckingIterator_").append(CompilerService.getUniqueNumber()).toString();
			ClassVisitor cv = compiler.makeAnnotatedTraceClassVisitor(classWriter, className);
			cv.visitSource(expression.getLocation().getSystemId(), null);
			cv.visit(org.objectweb.asm.Opcodes.V1_5, org.objectweb.asm.Opcodes.ACC_PUBLIC, new java.lang.StringBuilder().append("gen/").append(className).toString(), null, "com/weldelia/ee/bytecode/iter/OneToOneMappingIterator", new string[0]);
			compiler.pushNewClassInfo(new java.lang.StringBuilder().append("gen.").append(className).toString(), ClassLiteral<OneToOneMappingIterator>.Value, classWriter);
			// The no-argument constructor only loads this, calls the superclass constructor and
			// returns.
			Method method = Method.getMethod("void <init> ()");
			var generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, false, cv);
			generator.loadThis();
			generator.invokeConstructor(Type.getType(ClassLiteral<OneToOneMappingIterator>.Value), method);
			generator.returnValue();
			generator.endMethod();
			// map(Item) is the per-item hook. It pushes the iterator's context field ahead of
			// initNewMethod, then checks argument 0 and returns it, so a passing item maps to
			// itself.
			method = Method.getMethod("net.sf.saxon.om.Item map(net.sf.saxon.om.Item)");
			generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, true, cv);
			int contextIndex = generator.newLocal(ClassLiteral<XPathContext>.Value);
			compiler.pushNewMethodInfo(generator, false, contextIndex);
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			generator.loadThis();
			generator.getField(Type.getType(ClassLiteral<OneToOneMappingIterator>.Value), "context", Type.getType(ClassLiteral<XPathContext>.Value));
			compiler.initNewMethod(generator, false);
			generator.loadArg(0);
			generateItemCheck(compiler, generator, requiredType, roleLocator, expression.getLocation());
			generator.returnValue();
			// A failure in endMethod that maps to a Java exception is reported on standard error,
			// and class building continues. Any other exception is rethrown.
			try
			{
				generator.endMethod();
			}
			catch (Exception cause)
			{
				if (ByteCodeHelper.MapException<java.lang.Exception>(cause, ByteCodeHelper.MapFlags.Unused) == null)
				{
					throw;
				}
				java.lang.System.err.println("**** endMethod failed");
			}
			// The method info pushed for map is popped before the class is ended. The class is
			// then verified under a description naming the source line and loaded under its dotted
			// gen name.
			compiler.popCurrentMethodInfo();
			cv.visitEnd();
			ExpressionCompiler.verify(classWriter, "Item checker at line " + expression.getLocation().getLineNumber(), compiler.isDebugByteCode());
			return compiler.makeClass(classWriter, "gen." + className);
		}

		[LineNumberTable(31)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ItemCheckerCompiler()
		{
		}

	}
}
