/*
 * Emits bytecode that tests whether a numeric value lies between a minimum and a maximum, both
 * inclusive, and leaves a boolean on the stack. The value is evaluated once into a NumericValue
 * local. It is then checked in turn for emptiness and for being a whole number when its static
 * type is not already integer. Finally compareTo checks it against the minimum and then the
 * maximum. Every failing check pushes false and jumps to the shared done label, so each path
 * reaches done with one boolean.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using ikvm.@internal;

namespace com.weldelia.bytecode
{
    public class IntegerRangeTestCompiler : ToBooleanCompiler
    {

        [LineNumberTable(15)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntegerRangeTestCompiler()
        {
        }

        [LineNumberTable(new byte[] { 159, 170, 103, 103, 103, 135, 104, 104,
            141, 107, 105, 142, 103, 109, 110, 103, 110, 103, 104, 105, 137, 110,
            108, 137, 150, 110, 105, 119, 105, 104, 105, 169, 105, 103, 127, 0,
            110, 115, 104, 105, 137, 105, 103, 127, 0, 110, 115, 104, 105, 137,
            104, 137, 137 })]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToBoolean(CompilerService compiler, Expression expression)
        {
            // The cast requires an IntegerRangeTest expression.
            IntegerRangeTest integerRangeTest = (IntegerRangeTest)expression;
            Expression valueExpression = integerRangeTest.getValueExpression();
            Expression minValueExpression = integerRangeTest.getMinValueExpression();
            Expression maxValueExpression = integerRangeTest.getMaxValueExpression();
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
            ExpressionCompiler.visitAnnotation(compiler, "IntegerRangeTestCompiler");
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            LabelInfo doneLabel = currentMethod.newLabel("IRTdone");
            compiler.compileToItem(valueExpression);
            // An empty value is never in range, so null yields false; the dup keeps a copy for the
            // non-null path, and the pop clears it before false is pushed.
            if (Cardinality.allowsZero(valueExpression.getCardinality()))
            {
                LabelInfo notNullLabel = currentMethod.newLabel("IRTnotnull");
                currentGenerator.dup();
                currentGenerator.ifNonNull(notNullLabel.label());
                currentGenerator.pop();
                currentGenerator.push(false);
                currentGenerator.goTo(doneLabel);
                currentMethod.placeLabel(notNullLabel);
            }
            int valueLocal = currentMethod.allocateLocal(ClassLiteral<NumericValue>.Value);
            // checkClass casts the item so the later NumericValue calls are verified against that
            // class.
            currentGenerator.checkClass(ClassLiteral<NumericValue>.Value);
            currentGenerator.storeLocal(valueLocal);
            // Values statically known to be integers skip the run-time check; otherwise a value
            // such as 2.5 is rejected here even when it lies between the bounds.
            if (!typeHierarchy.isSubType(valueExpression.getItemType(typeHierarchy), BuiltInAtomicType.INTEGER))
            {
                LabelInfo wholeLabel = currentMethod.newLabel("IRTwhole");
                currentGenerator.loadLocal(valueLocal);
                currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isWholeNumber", new java.lang.Class[0]);
                currentGenerator.ifTrue(wholeLabel);
                currentGenerator.push(false);
                currentGenerator.goTo(doneLabel);
                currentMethod.placeLabel(wholeLabel);
            }
            currentGenerator.loadLocal(valueLocal);
            // Each bound is evaluated as a single item after the value and passed to compareTo as
            // an Object.
            compiler.compileToItem(minValueExpression);
            currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", new java.lang.Class[]
            {
                ClassLiteral<object>.Value
            });
            LabelInfo geMinLabel = currentMethod.newLabel("IRTgeMin");
            // Continues when compareTo is zero or positive, so value >= min; for value 5 and min 1
            // the result is positive and control reaches geMin.
            currentGenerator.ifZCmp(156, geMinLabel.label());
            currentGenerator.push(false);
            currentGenerator.goTo(doneLabel);
            currentMethod.placeLabel(geMinLabel);
            currentGenerator.loadLocal(valueLocal);
            compiler.compileToItem(maxValueExpression);
            currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", new java.lang.Class[]
            {
                ClassLiteral<object>.Value
            });
            LabelInfo leMaxLabel = currentMethod.newLabel("IRTleMax");
            // Continues when compareTo is zero or negative, so value <= max. For 5 against 10 it
            // is negative and true is pushed, 10 against 10 gives 0 and also passes, and 11
            // against 10 yields false.
            currentGenerator.ifZCmp(158, leMaxLabel.label());
            currentGenerator.push(false);
            currentGenerator.goTo(doneLabel);
            currentMethod.placeLabel(leMaxLabel);
            currentGenerator.push(true);
            currentMethod.placeLabel(doneLabel);
            // Placed after done so the local is released once, whichever check ended the test.
            currentMethod.releaseLocal(valueLocal);
        }
    }
}
