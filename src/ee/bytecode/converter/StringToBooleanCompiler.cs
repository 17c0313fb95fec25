/*
 * Generates bytecode that casts a string-valued expression to a boolean. compileToItem builds on
 * compileToPrimitive. The primitive path compiles the operand as a CharSequence and keeps it in a
 * temporary local. It then converts it through Callback.booleanFromString and raises a dynamic
 * error when the result is negative. The item path wraps the primitive with BooleanValue.get. When
 * the cast may yield an empty sequence, empty input must be routed to an OnEmpty.UnwindAndJump
 * target so the item path can push null instead.
 */
namespace com.weldelia.ee.bytecode.converter;

using System;
using System.Runtime;

using Generator = com.weldelia.ee.bytecode.util.Generator;

using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;

using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;

using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;

using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;

using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;

using MessageTemplate = com.weldelia.ee.bytecode.util.MessageTemplate;

using Callback = com.weldelia.ee.bytecode.util.Callback;

using BooleanValue = net.sf.saxon.value.BooleanValue;

using Cardinality = net.sf.saxon.value.Cardinality;

public class StringToBooleanCompiler : ConverterCompiler
{

    public StringToBooleanCompiler() : base()
    {
    }

    /// <summary>
    /// Compile code to compute a result from converting a string to an boolean,
    /// as a Java primitive.
    /// </summary>
    public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
    {
        // The expression must be a CastExpression; any other type fails this cast before any
        // bytecode is emitted.
        net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
        net.sf.saxon.expr.Expression @operator = castExpression.getBaseExpression();
        net.sf.saxon.type.PlainType targetType = castExpression.getTargetType();
        net.sf.saxon.type.Converter converter = castExpression.getConverter();
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
        net.sf.saxon.type.TypeHierarchy hierarchy = compiler.getConfiguration().getTypeHierarchy();
        net.sf.saxon.type.AtomicType sourceType = (net.sf.saxon.type.AtomicType)@operator.getItemType();
        bool allowsZero = Cardinality.allowsZero(castExpression.getCardinality());
        ExpressionCompiler.visitAnnotation(compiler, "StringToBooleanConverter-Primitive");
        // A cast that may be empty needs a jump target for the empty case, because the generated
        // code has no value to leave on the stack then, so any other OnEmpty is rejected with
        // IllegalArgumentException before code is emitted.
        if (allowsZero && !(onEmpty is OnEmpty.UnwindAndJump))
        {
            throw new java.lang.IllegalArgumentException();
        }
        LabelInfo notEmpty = currentMethod.newLabel("notEmpty_cast");
        LabelInfo end = currentMethod.newLabel("castEnd");
        // Leaves the operand string on the stack, or, for empty input, follows onEmpty so the code
        // below is not reached.
        compiler.compileToPrimitive(@operator, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
        // The string is kept in a local so it can be passed to the converter and also quoted in
        // the error message if conversion fails.
        int tempStringForValidation = generator.newLocal(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
        generator.storeLocal(tempStringForValidation);
        generator.loadLocal(tempStringForValidation);
        generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<Callback>.Value, "booleanFromString", ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
        // The duplicate is tested against zero. A result of 0 or more, such as 1, jumps to end
        // with one copy left as the value. A negative result, such as -1, falls through, the copy
        // is popped and the FORG0001 error is raised with the string in its message.
        generator.dup();
        generator.ifZCmp(GeneratorAdapter.GE, end.label());
        generator.pop();
        compiler.generateParameterizedDynamicError(new MessageTemplate(generator, "Cannot cast string to boolean: {$1}", tempStringForValidation), "FORG0001", castExpression.getLocation(), false);

        currentMethod.placeLabel(end);
        // The local is released only after end, because the error path above still reads it.
        currentMethod.releaseLocal(tempStringForValidation);
    }

    /// <summary>
    /// Compile code to compute a result from converting a string to an boolean,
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
        bool allowsZero = Cardinality.allowsZero(castExpression.getCardinality());
        ExpressionCompiler.visitAnnotation(compiler, "StringToBooleanConverter-Item");
        // For a possibly empty cast, empty input jumps to returnEmpty, which pushes null.
        // Otherwise the primitive is boxed by BooleanValue.get and the goTo skips over the null
        // push.
        if (allowsZero)
        {
            LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
            LabelInfo end = currentMethod.newLabel("end");
            compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));
            generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<BooleanValue>.Value, "get", java.lang.Boolean.TYPE);
            generator.goTo(end);
            currentMethod.placeLabel(returnEmpty);
            generator.pushNull();
            currentMethod.placeLabel(end);
        }
        else
        {
            // The cast cannot be empty here, so the guard in compileToPrimitive accepts
            // OnEmpty.RETURN_NULL.
            compileToPrimitive(compiler, expression, java.lang.Integer.TYPE, OnEmpty.RETURN_NULL);
            // With allowsZero false a value is always produced, so it is wrapped directly without
            // a null branch.
            generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<BooleanValue>.Value, "get", java.lang.Boolean.TYPE);
        }
    }
}
