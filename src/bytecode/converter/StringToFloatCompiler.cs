/*
 * Emits bytecode that parses a string operand into a float and raises the XPath error FORG0001
 * when the text is not a number. compileToPrimitive compiles the operand as a CharSequence, parses
 * it with the configuration's string-to-double converter inside a try range, and narrows the
 * double to float. compileToItem wraps the float with FloatValue.makeFloatValue. The text is held
 * in a local variable for the whole sequence so the error path can still reach it after the
 * exception.
 */
namespace com.weldelia.bytecode.converter
{
	
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using MessageBuilder = com.weldelia.bytecode.util.MessageBuilder;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using StringToDouble = net.sf.saxon.type.StringToDouble;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using Converter = net.sf.saxon.type.Converter;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using FloatValue = net.sf.saxon.value.FloatValue;
	using SourceLocator = javax.xml.transform.SourceLocator;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Type = org.objectweb.asm.Type;
	
	
	
	
	public partial class StringToFloatCompiler:ConverterCompiler
	{
		
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToFloatConverter-Primitive");
			// Compilation is refused when empty input is possible but onEmpty cannot jump, since
			// the operand's empty path is handed this same onEmpty.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				java.lang.Thread.dumpStack();
				throw new java.lang.IllegalArgumentException();
			}
			compiler.compileToPrimitive(operand, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
			int strLocal = method.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
			// The string is moved into a local because the converter must sit beneath it as the
			// receiver of stringToNumber, and because the error handler reads it again.
			gen.storeLocal(strLocal);
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules().getStringToDoubleConverter());
			gen.loadLocal(strLocal);
			LabelInfo L0_castExpr = method.newLabel("L0_castExpr");
			LabelInfo L1_castExpr = method.newLabel("L1_castExpr");
			LabelInfo L2_castExpr = method.newLabel("L2_castExpr");
			LabelInfo doneCast = method.newLabel("doneCast");
			// The handler at L2 covers only the parse and the float conversion between L0 and L1;
			// a NumberFormatException there lands at L2, while normal flow skips the handler with
			// the goTo to doneCast.
			gen.visitTryCatchBlock(L0_castExpr, L1_castExpr, L2_castExpr, "java/lang/NumberFormatException");
			method.placeLabel(L0_castExpr);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.type.StringToDouble>.Value, "stringToNumber", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			// For the text "1.5", stringToNumber returns 1.5 and the conversion yields 1.5f, which
			// is left on the stack at doneCast.
			gen.cast(Type.DOUBLE_TYPE, Type.FLOAT_TYPE);
			method.placeLabel(L1_castExpr);
			((GeneratorAdapter) gen).goTo(doneCast.label());
			method.placeLabel(L2_castExpr);
			// The message builder is given the generator and strLocal, which is why the local is
			// released only after this handler has been emitted.
			ExpressionCompiler.throwXPathException(compiler, new AnonymousClassMessageBuilder(this, gen, strLocal), "FORG0001", cast, false);
			method.placeLabel(doneCast);
			method.releaseLocal(strLocal);
		}
		
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToFloatConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = method.newLabel("returnEmpty");
				LabelInfo end = method.newLabel("end");
				// This UnwindAndJump needs no recorded entries because nothing is pushed before
				// the operand; the empty path jumps to returnEmpty, which pushes null, and the
				// goTo skips it for parsed values.
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnEmpty));
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{java.lang.Float.TYPE});
				gen.goTo(end);
				method.placeLabel(returnEmpty);
				gen.pushNull();
				method.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_NULL);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{java.lang.Float.TYPE});
			}
		}
	}
}
