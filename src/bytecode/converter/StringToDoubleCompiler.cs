/*
 * Emits bytecode parsing a string value into a double. compileToPrimitive evaluates the operand as
 * a CharSequence and saves it in a local. It then calls the configuration's StringToDouble
 * converter inside a protected range, and a NumberFormatException there leads to an XPath error
 * FORG0001 whose message is built from the saved string. compileToItem wraps the resulting double
 * with DoubleValue.makeDoubleValue. When the operand may be empty, it routes that case through an
 * UnwindAndJump to a branch that pushes null.
 */
using System;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using Generator = com.weldelia.bytecode.util.Generator;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using MessageBuilder = com.weldelia.bytecode.util.MessageBuilder;
using CompilerService = com.weldelia.bytecode.util.CompilerService;
using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
using CastExpression = net.sf.saxon.expr.CastExpression;
using Expression = net.sf.saxon.expr.Expression;
using StringToDouble = net.sf.saxon.type.StringToDouble;
using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
using AtomicType = net.sf.saxon.type.AtomicType;
using Converter = net.sf.saxon.type.Converter;
using SourceLocator = javax.xml.transform.SourceLocator;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using Cardinality = net.sf.saxon.value.Cardinality;
namespace com.weldelia.bytecode.converter
{
	public class StringToDoubleCompiler:ConverterCompiler
	{
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(16)]
		public StringToDoubleCompiler():base()
		{
		}
		
		
		/// <summary>
		/// Leaves the parsed double on the stack. An empty operand leaves through onEmpty, and an
		/// unparsable string raises FORG0001.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 188, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 109, 139, 110, 109, 104, 109, 109, 109, 109, 145, 104, 118, 104, 126, 104, 141, 104, 246, 74, 104, 104})]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			AtomicType targetType = cast.getTargetType();
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			Converter c = cast.getConverter();
			AtomicType sourceType = (AtomicType) baseExp.getItemType(th);
			ExpressionCompiler.visitAnnotation(compiler, "StringToDoubleConverter-Primitive");
			// Without an UnwindAndJump, a possibly-empty operand would have nowhere to go, so the
			// call is rejected while the code is compiled.
			if (mayBeEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException();
			}
			
			// onEmpty is passed through, so an empty operand jumps out before any parsing code
			// runs.
			compiler.compileToPrimitive(baseExp, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
			
			// The string is kept in a local rather than on the stack. The JVM clears the operand
			// stack when an exception is thrown, and the handler still needs the string for the
			// error message.
			int strV = generator.newLocal(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
            generator.storeLocal(strV);
			
			LabelInfo try0 = methodInfo.newLabel("L0_castExpr");
			LabelInfo catch0 = methodInfo.newLabel("L1_castExpr");
			LabelInfo catch1 = methodInfo.newLabel("L2_castExpr");
			LabelInfo end = methodInfo.newLabel("doneCast");
			
			// try0 to catch0 is the protected range and catch1 is the handler. The range covers
			// the converter load and the stringToNumber call.
			generator.visitTryCatchBlock(try0, catch0, catch1, "java/lang/NumberFormatException");
			methodInfo.placeLabel(try0);
			
			// This must leave the converter on the stack, since stringToNumber is invoked on it
			// with the string loaded after it.
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules().getStringToDoubleConverter());
			
			generator.loadLocal(strV);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<StringToDouble>.Value, "stringToNumber", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			// catch0 ends the protected range. On success, the double is on the stack and the goTo
			// below skips the handler.
			methodInfo.placeLabel(catch0);
			((GeneratorAdapter) generator).goTo(end.label());
			methodInfo.placeLabel(catch1);
			//handler to catch NumberFormatException
			MessageBuilder messageWriter = new CastErrorMessageBuilder(this, generator, strV);
			// FORG0001 is the XPath error code for a value that cannot be cast. The message
			// builder reads the string from the saved local.
			ExpressionCompiler.throwXPathException(compiler, messageWriter, "FORG0001", (SourceLocator) cast, false);
			
			methodInfo.placeLabel(end);
			// The slot is released only after the handler that reads it has been emitted, so later
			// code can reuse it.
			methodInfo.releaseLocal(strV);
		}
		
		
		/// <summary>
		/// Wraps the parsed double in a DoubleValue, or yields null when the operand is empty.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 161, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 103, 109, 109, 116, 126, 104, 104, 102, 104, 98, 114, 158})]
		public override void  compileToItem(com.weldelia.bytecode.util.CompilerService compiler, Expression expression)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			AtomicType targetType = cast.getTargetType();
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			Converter c = cast.getConverter();
			AtomicType sourceType = (AtomicType) baseExp.getItemType(th);
			ExpressionCompiler.visitAnnotation(compiler, "StringToDoubleConverter-Item");
			if (mayBeEmpty)
			{
				
				LabelInfo l_returnEmpty = methodInfo.newLabel("returnEmpty");
				LabelInfo l_end = methodInfo.newLabel("end");
				
				// The jump target comes from the label alone, because nothing is pushed before the
				// operand here.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(l_returnEmpty));
				
				// makeDoubleValue replaces the double with a DoubleValue reference before the null
				// branch is skipped.
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{java.lang.Double.TYPE});
				generator.goTo(l_end);
				methodInfo.placeLabel(l_returnEmpty);
				generator.pushNull();
				// Both paths join here holding one reference: the DoubleValue, or null for the
				// empty sequence.
				methodInfo.placeLabel(l_end);
			}
			else
			{
				
				// With no empty case possible, the only failure left on this path is the FORG0001
				// error for an unparsable string.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.RETURN_NULL);
				
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{java.lang.Double.TYPE});
			}
		}
	}
}
