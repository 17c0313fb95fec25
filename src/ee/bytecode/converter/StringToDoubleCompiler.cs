/*
 * Generates bytecode that casts a string-valued expression to a double, using the same two levels.
 * compileToPrimitive leaves a Java double on the stack, and compileToItem wraps it with
 * DoubleValue.makeDoubleValue, pushing null for empty input when the cast allows it. Parsing uses
 * the StringToDouble converter from the configuration's conversion rules, so the accepted lexical
 * forms follow that configuration. A NumberFormatException thrown inside the parsing region is
 * caught by generated handler code and turned into a FORG0001 dynamic error that quotes the input
 * string.
 */
namespace com.weldelia.ee.bytecode.converter;

using System;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
using MessageTemplate = com.weldelia.ee.bytecode.util.MessageTemplate;

public class StringToDoubleCompiler : ConverterCompiler
{


    public StringToDoubleCompiler() : base()
    {
    }

    /// <summary>
    /// Compile code to compute a result from converting a string to a double,
    /// as a Java primitive.
    /// </summary>
    public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
    {
        // The expression must be a CastExpression; any other type fails this cast before code is
        // emitted.
        net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
        net.sf.saxon.expr.Expression @operator = castExpression.getBaseExpression();
        net.sf.saxon.type.PlainType targetType = castExpression.getTargetType();
        net.sf.saxon.type.Converter converter = castExpression.getConverter();
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
        net.sf.saxon.type.TypeHierarchy hierarchy = compiler.getConfiguration().getTypeHierarchy();
        net.sf.saxon.type.AtomicType sourceType = (net.sf.saxon.type.AtomicType)@operator.getItemType();
        bool allowsZero = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
        ExpressionCompiler.visitAnnotation(compiler, "StringToDoubleConverter-Primitive");
        // An empty-capable cast requires an UnwindAndJump target, since no double can be pushed
        // for empty input; any other OnEmpty throws IllegalArgumentException here.
        if (allowsZero && !(onEmpty is OnEmpty.UnwindAndJump))
        {
            throw new java.lang.IllegalArgumentException();
        }
        // The converter is taken from the configuration at compile time and embedded into the
        // generated code through allocateStatic below.
        net.sf.saxon.type.StringToDouble converterToUse = compiler.getConfiguration().getConversionRules().getStringToDoubleConverter();
        compiler.compileToPrimitive(@operator, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
        // The string is saved so the parse call and the error message can both read it.
        int tempStringForValidation = generator.newLocal(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
        generator.storeLocal(tempStringForValidation);
        LabelInfo beginDoubleCast = currentMethod.newLabel("L0_castExpr");
        LabelInfo endDoubleCast = currentMethod.newLabel("L1_castExpr");
        LabelInfo handlerNumberFormat = currentMethod.newLabel("L2_castExpr");
        LabelInfo doneCast = currentMethod.newLabel("doneCast");
        // Declares the protected range from beginDoubleCast to endDoubleCast and its handler
        // before any of these labels is placed; only NumberFormatException is caught, and other
        // exceptions propagate.
        generator.visitTryCatchBlock(beginDoubleCast, endDoubleCast, handlerNumberFormat, "java/lang/NumberFormatException");
        currentMethod.placeLabel(beginDoubleCast);
        // Pushes the converter first so it becomes the receiver of stringToNumber, with the string
        // loaded after it as the argument.
        ExpressionCompiler.allocateStatic(compiler, converterToUse);
        generator.loadLocal(tempStringForValidation);
        generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.type.StringToDouble>.Value, "stringToNumber", ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
        // The range ends right after the call, so the jump to doneCast and the error code lie
        // outside the protected range.
        currentMethod.placeLabel(endDoubleCast);
        generator.goTo(doneCast.label());
        // Reached only through the exception table when stringToNumber throws
        // NumberFormatException.
        currentMethod.placeLabel(handlerNumberFormat);
        compiler.generateParameterizedDynamicError(new MessageTemplate(generator, "Cannot cast string to double: {$1}", tempStringForValidation), "FORG0001", castExpression.getLocation(), false);
        currentMethod.placeLabel(doneCast);
        // The local is released after doneCast, because the handler above still reads it.
        currentMethod.releaseLocal(tempStringForValidation);
    }

    /// <summary>
    /// Compile code to compute a result from converting a string to a double,
    /// as a Saxon item (or null if empty).
    /// </summary>
    public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
    {
        net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
        net.sf.saxon.expr.Expression @operator = castExpression.getBaseExpression();
        net.sf.saxon.type.PlainType targetType = castExpression.getTargetType();
        net.sf.saxon.type.Converter converter = castExpression.getConverter();
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
        net.sf.saxon.type.TypeHierarchy hierarchy = compiler.getConfiguration().getTypeHierarchy();
        net.sf.saxon.type.AtomicType sourceType = (net.sf.saxon.type.AtomicType)@operator.getItemType();
        bool allowsZero = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
        ExpressionCompiler.visitAnnotation(compiler, "StringToDoubleConverter-Item");
        // Empty input jumps to returnEmpty and yields null; a parsed double is wrapped and the
        // goTo skips the null push.
        if (allowsZero)
        {
            LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
            LabelInfo end = currentMethod.newLabel("end");
            compileToPrimitive(compiler, expression, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));
            generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "makeDoubleValue", java.lang.Double.TYPE);
            generator.goTo(end);
            currentMethod.placeLabel(returnEmpty);
            generator.pushNull();
            currentMethod.placeLabel(end);
        }
        else
        {
            // Because allowsZero is false, the guard accepts RETURN_NULL, and the double is
            // wrapped with no null branch.
            compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.RETURN_NULL);
            generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "makeDoubleValue", java.lang.Double.TYPE);
        }
    }
}
