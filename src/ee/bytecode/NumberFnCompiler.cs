/*
 * Generates bytecode for the number() function in two ways. compileFromPrimitive handles operands
 * whose static primitive type is boolean, double, float, in-range integer, string or
 * untypedAtomic, and leaves a raw double on the operand stack. An empty operand goes to a shared
 * label that pushes NaN. compileToPrimitive uses that double directly when a double is requested,
 * and compileToItem boxes it with DoubleValue.makeDoubleValue. When no fast path applies,
 * compileToPrimitive defers to the base class, while compileToItem emits a chain of runtime
 * instanceof tests on the evaluated item, each generated only if the operand's static type can
 * overlap the tested type.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.trans;
using ikvm.@internal;
using org.objectweb.asm;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm.commons;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.query;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{

    public class NumberFnCompiler : ToItemCompiler
    {

        /// <summary>
        /// Returns true after emitting code that leaves one double on the stack. Returns false when
        /// the static type has no fast path; the operand is then not compiled here and the caller
        /// must generate its own code.
        /// </summary>
        private bool compileFromPrimitive(CompilerService compiler, Expression operand)
        {

            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();

            int targetType = operand.getItemType().getPrimitiveType();
            // Decides whether the boolean path may be used, since that path passes no OnEmpty
            // handler.
            bool allowsZero = Cardinality.allowsZero(operand.getCardinality());

            ExpressionCompiler.visitAnnotation(compiler, "NumberFn");

            LabelInfo exit = currentMethod.newLabel("exit");
            LabelInfo returnNaN = currentMethod.newLabel("returnNaN");
            // The typed paths below pass this handler so that an empty operand unwinds what it had
            // pushed and jumps to returnNaN, making number(()) yield NaN.
            OnEmpty.UnwindAndJump oe = new OnEmpty.UnwindAndJump(returnNaN);

            bool ok = true;

            // Taken only when the operand cannot be empty, because compileToBoolean gets no
            // OnEmpty handler to send an empty sequence to NaN.
            if (targetType == StandardNames.XS_BOOLEAN && !allowsZero)
            {
                compiler.compileToBoolean(operand);
                // The boolean arrives as an int 0 or 1, so true becomes 1.0 and false 0.0.
                generator.cast(Type.BOOLEAN_TYPE, Type.DOUBLE_TYPE);

            }
            else if (targetType == StandardNames.XS_DOUBLE)
            {
                compiler.compileToPrimitive(operand, java.lang.Double.TYPE, oe);
            }
            else if (targetType == StandardNames.XS_FLOAT)
            {
                compiler.compileToPrimitive(operand, java.lang.Float.TYPE, oe);
                generator.cast(Type.FLOAT_TYPE, Type.DOUBLE_TYPE);
            }
            else if (targetType == StandardNames.XS_INTEGER && compiler.isInRangeForLong(operand))
            {
                // Reached only when isInRangeForLong holds, so an integer that might not fit a
                // long takes the fallback instead. The long is widened to double, so 42 becomes
                // 42.0.
                compiler.compileToPrimitive(operand, java.lang.Long.TYPE, oe);
                generator.cast(Type.LONG_TYPE, Type.DOUBLE_TYPE);
            }
            else if (targetType == StandardNames.XS_STRING || targetType == StandardNames.XS_UNTYPED_ATOMIC)
            {
                compiler.compileToPrimitive(operand, ClassLiteral<java.lang.CharSequence>.Value, oe);
                StringToDouble stringToDouble = compiler.getConfiguration().getConversionRules().getStringToDoubleConverter();

                // Pushes the configured converter after the string; the swap below reorders the
                // stack to converter then string, matching the parameter order of
                // Callback.stringToNumberOrNaN.
                ExpressionCompiler.allocateStatic(compiler, stringToDouble);

                generator.swap();
                generator.invokeStaticMethod(
                        ClassLiteral<Callback>.Value,
                        "stringToNumberOrNaN",
                        ClassLiteral<StringToDouble>.Value,
                        ClassLiteral<java.lang.CharSequence>.Value);
            }
            else
            {
                // Other primitive types, such as decimal, and integers that might not fit a long
                // get no fast path.
                ok = false;
            }
            if (ok)
            {
                // Normal completion jumps over the NaN push, so both routes reach exit with
                // exactly one double on the stack.
                generator.goTo(exit);
                currentMethod.placeLabel(returnNaN);
                // Pushes the IEEE quiet NaN double; this is reached only through the OnEmpty jump
                // to returnNaN.
                generator.push(BitConverter.Int64BitsToDouble(0x7FF8000000000000L));
                currentMethod.placeLabel(exit);
            }
            return ok;
        }

        [LineNumberTable(15)]
        public NumberFnCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
        {
            // Only a double result is supported; any other requested primitive class is rejected
            // with IllegalArgumentException at compile time.
            if (requiredClass != java.lang.Double.TYPE)
            {
                throw new java.lang.IllegalArgumentException();
            }
            ExpressionCompiler.visitAnnotation(compiler, "NumberFn-Dbl");
            // The expression is cast to SystemFunctionCall, and its first argument is taken as the
            // number() operand.
            bool ok = compileFromPrimitive(compiler, ((SystemFunctionCall)expression).getArg(0));
            if (!ok)
            {
                // Falls back to the inherited primitive compilation when compileFromPrimitive
                // found no fast path.
                base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
            }



        }

        public override void compileToItem(CompilerService compiler, Expression expression)
        {

            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "NumberFn-Item");

            Expression operand = ((SystemFunctionCall)expression).getArg(0);
            bool ok = compileFromPrimitive(compiler, operand);
            if (ok)
            {
                generator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "makeDoubleValue", java.lang.Double.TYPE);
                return;
            }

            LabelInfo end = currentMethod.newLabel("numberFnReturn");


            // Generic path: the operand is evaluated to a single item and kept in a temporary
            // local, which each runtime test below reloads.
            compiler.compileToItem(operand);
            int temp = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
            generator.storeLocal(temp);

            LabelInfo nonNull;
            // The null check is emitted only when the operand's cardinality allows an empty
            // sequence; a null item then produces DoubleValue.NaN.
            if (Cardinality.allowsZero(operand.getCardinality()))
            {
                nonNull = currentMethod.newLabel("nonNull");
                generator.loadLocal(temp);
                generator.ifNonNull(nonNull.label());
                generator.getStaticField(ClassLiteral<DoubleValue>.Value, "NaN", ClassLiteral<DoubleValue>.Value);
                generator.goTo(end);
                currentMethod.placeLabel(nonNull);

            }

            ItemType type = operand.getItemType();
            LabelInfo nonBoolean;
            // Each type test is generated only if the static type is not disjoint from the tested
            // type, so an operand known to be xs:string gets no boolean, double or numeric checks.
            if (th.relationship(type, BuiltInAtomicType.BOOLEAN) != Affinity.DISJOINT)
            {
                nonBoolean = currentMethod.newLabel("nonBoolean");
                generator.loadLocal(temp);
                generator.ifNotInstance(ClassLiteral<BooleanValue>.Value, nonBoolean);
                // Builds new DoubleValue(b ? 1.0 : 0.0) from the BooleanValue. The dup keeps the
                // new object for the constructor call, which leaves the constructed value on the
                // stack.
                generator.newInstance(ClassLiteral<DoubleValue>.Value);
                generator.dup();
                generator.loadLocal(temp);
                generator.checkClass(ClassLiteral<BooleanValue>.Value);
                generator.invokeInstanceMethod(ClassLiteral<BooleanValue>.Value, "getBooleanValue");
                generator.cast(Type.BOOLEAN_TYPE, Type.DOUBLE_TYPE);
                generator.invokeConstructor(ClassLiteral<DoubleValue>.Value, java.lang.Double.TYPE);
                generator.goTo(end);
                currentMethod.placeLabel(nonBoolean);
            }

            // Tested before the general numeric case so that an existing DoubleValue is returned
            // as the same object instead of being re-wrapped.
            if (th.relationship(type, BuiltInAtomicType.DOUBLE) != Affinity.DISJOINT)
            {
                nonBoolean = currentMethod.newLabel("nonDouble");
                generator.loadLocal(temp);
                generator.ifNotInstance(ClassLiteral<DoubleValue>.Value, nonBoolean);
                generator.loadLocal(temp);
                generator.goTo(end);
                currentMethod.placeLabel(nonBoolean);
            }

            if (th.relationship(type, NumericType.getInstance()) != Affinity.DISJOINT)
            {
                nonBoolean = currentMethod.newLabel("nonNumeric");
                generator.loadLocal(temp);
                generator.ifNotInstance(ClassLiteral<NumericValue>.Value, nonBoolean);
                // Any other numeric value, such as an integer or decimal, is converted through
                // getDoubleValue and wrapped in a new DoubleValue.
                generator.newInstance(ClassLiteral<DoubleValue>.Value);
                generator.dup();
                generator.loadLocal(temp);
                generator.checkClass(ClassLiteral<NumericValue>.Value);
                generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue");
                generator.invokeConstructor(ClassLiteral<DoubleValue>.Value, java.lang.Double.TYPE);
                generator.goTo(end);
                currentMethod.placeLabel(nonBoolean);
            }

            if (th.relationship(type, BuiltInAtomicType.UNTYPED_ATOMIC) != Affinity.DISJOINT
                || th.relationship(type, BuiltInAtomicType.STRING) != Affinity.DISJOINT)
            {
                nonBoolean = currentMethod.newLabel("nonString");
                generator.loadLocal(temp);
                // Requires a StringValue and then excludes AnyURIValue, so xs:anyURI items skip
                // conversion and reach the final NaN.
                generator.ifNotInstance(ClassLiteral<StringValue>.Value, nonBoolean);
                generator.loadLocal(temp);
                generator.ifInstance(ClassLiteral<AnyURIValue>.Value, nonBoolean);
                // Leaves the stack as converter then item, so convert is called on the double
                // string converter taken from the configuration's conversion rules.
                ExpressionCompiler.allocateStatic(compiler, BuiltInAtomicType.DOUBLE.getStringConverter(compiler.getConfiguration().getConversionRules()));
                generator.loadLocal(temp);
                generator.checkClass(ClassLiteral<AtomicValue>.Value);
                generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "convert",
                        ClassLiteral<AtomicValue>.Value);
                // The result is duplicated so the instanceof test consumes one copy. On failure
                // the other copy is popped and NaN is pushed, so "abc" gives NaN while "12" gives
                // a DoubleValue of 12.0.
                generator.dup();
                LabelInfo notFailure = currentMethod.newLabel("notFailure");
                generator.ifNotInstance(ClassLiteral<ValidationFailure>.Value, notFailure);
                generator.pop();
                generator.getStaticField(ClassLiteral<DoubleValue>.Value, "NaN", ClassLiteral<DoubleValue>.Value);
                generator.goTo(end);
                currentMethod.placeLabel(notFailure);
                // A result that is not a failure is cast to DoubleValue before joining the shared
                // end label.
                generator.checkClass(ClassLiteral<DoubleValue>.Value);
                generator.goTo(end);

                currentMethod.placeLabel(nonBoolean);
            }

            // Default result for any item that matched none of the emitted tests.
            generator.getStaticField(ClassLiteral<DoubleValue>.Value, "NaN", ClassLiteral<DoubleValue>.Value);

            currentMethod.placeLabel(end);
            // Released after the end label, once every branch has finished using the temporary.
            currentMethod.releaseLocal(temp);
        }
    }
}
