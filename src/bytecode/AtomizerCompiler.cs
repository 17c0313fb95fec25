/*
 * Emits bytecode that atomizes an expression's value in three modes: as a single item, as a String
 * or CharSequence, and as an iterator. Each mode first compiles the operand through the
 * CompilerService. It then adds code that turns what the operand leaves on the operand stack into
 * atomic values, using the current Generator for instructions and GeneratedMethodInfo for labels
 * and locals. When the operand's static item type settles what kind of item it is, the conversion
 * is fixed at compile time; otherwise runtime instanceof tests choose it. String requests that the
 * shortcuts here do not cover go to the base class.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using System.Runtime.CompilerServices;

namespace com.weldelia.bytecode
{
    /// <summary>
    /// Every method casts the given expression to Atomizer, so callers must pass only Atomizer
    /// expressions; any other type fails with a cast exception during compilation.
    /// </summary>
    public class AtomizerCompiler : ToIteratorCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(23)]
        public AtomizerCompiler()
        {
        }

        /// <summary>
        /// Leaves one value on the operand stack. It is null when the operand yields nothing and
        /// the cardinality allows zero; otherwise it is the atomized item. The operand item is
        /// compiled first, and each non-throwing branch below ends with exactly one value on the
        /// stack at endLabel.
        /// </summary>
        [LineNumberTable(new byte[]
			{
				159, 179, 103, 108, 103, 103, 107, 136, 199, 141, 
				109, 132, 102, 237, 69, 109, 138, 118, 118, 118, 150, 
				112, 112, 112, 144, 100, 107, 118, 112, 100, 112, 100, 
				112, 100, 118, 191, 4, 109, 168, 100, 109, 104, 109, 
				104, 104, 136, 103, 109, 104, 109, 104, 107, 118, 107, 
				104, 136, 103, 109, 104, 109, 104, 118, 126, 104, 136, 
				103, 109, 104, 109, 113, 104, 104, 104, 102, 104, 104, 
				136, 200, 104
			})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToItem(
            com.weldelia.bytecode.util.CompilerService compiler,
            net.sf.saxon.expr.Expression expression)
        {
            Atomizer atomizer = (Atomizer)expression;
            Expression baseExpression = ((Atomizer)expression).getBaseExpression();
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
            visitAnnotation(compiler, "AtomizerCompiler-Item");
            visitLineNumber(compiler, generator, expression);
            compiler.compileToItem(baseExpression);
            // Set to 1 only when the atomizer's cardinality allows an empty result, and only then
            // is a runtime null check emitted.
            int required = Cardinality.allowsZero(atomizer.getCardinality()) ? 1 : 0;
            com.weldelia.bytecode.util.LabelInfo endLabel = generatedMethodInfo.newLabel("endAtomizer");
            if (required != 0)
            {
                // dup keeps a copy for the jump, because ifNull consumes one value. On the empty
                // path the null itself reaches endLabel as the result, and no conversion is
                // attempted on it.
                generator.dup();
                generator.ifNull(endLabel.label());
            }
            TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.ItemType itemType = atomizer.getOperandItemType(typeHierarchy);
            // Each maybe flag is 1 unless relationship returns 4 against that category; these
            // flags decide which runtime tests the fallback branch emits.
            int maybeNode = typeHierarchy.relationship(itemType, AnyNodeTest.getInstance()) != 4 ? 1 : 0;
            int maybeAtomic = typeHierarchy.relationship(itemType, BuiltInAtomicType.ANY_ATOMIC) != 4 ? 1 : 0;
            int maybeFunction = typeHierarchy.relationship(itemType, AnyFunctionType.getInstance()) != 4 ? 1 : 0;
            int maybeExternal = typeHierarchy.relationship(itemType, ExternalObjectType.EXTERNAL_OBJECT_TYPE) != 4 ? 1 : 0;
            // Each is flag is 1 when the static type lies wholly within a category, which allows a
            // fixed conversion with no runtime test. They are tested in the order node, atomic,
            // function, external, so the first match wins.
            int isNode = typeHierarchy.isSubType(itemType, AnyNodeTest.getInstance()) ? 1 : 0;
            int isAtomic = typeHierarchy.isSubType(itemType, BuiltInAtomicType.ANY_ATOMIC) ? 1 : 0;
            int isFunction = typeHierarchy.isSubType(itemType, AnyFunctionType.getInstance()) ? 1 : 0;
            int isExternal = typeHierarchy.isSubType(itemType, ExternalObjectType.EXTERNAL_OBJECT_TYPE) ? 1 : 0;
            if (isNode != 0)
            {
                // Cast to NodeInfo, call its atomize method, then cast the result to AtomicValue
                // so later code sees a typed atomic value.
                generator.checkClass(ClassLiteral<NodeInfo>.Value);
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize", new Class[0]);
                generator.checkClass(ClassLiteral<AtomicValue>.Value);
            }
            else if (isAtomic != 0)
            {
                // The item is already atomic, so only a cast is needed for later code to see an
                // AtomicValue.
                generator.checkClass(ClassLiteral<AtomicValue>.Value);
            }
            else if (isFunction != 0)
            {
                // A statically function-typed operand cannot be atomized, so compilation stops
                // here with CannotCompileException and no code is emitted.
                throw new com.weldelia.bytecode.util.CannotCompileException("Argument of data() is a function item");
            }
            else if (isExternal != 0)
            {
                // External objects atomize to a string: getStringValue gives the object's string
                // form, and StringValue.makeStringValue wraps it as a string value.
                generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValue", new Class[0]);
                generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new Class[] { ClassLiteral<CharSequence>.Value });
            }
            else
            {
                // The static type spans several categories, so the item is saved in a fresh local
                // and tested at runtime against each possible category in turn. A matching test
                // converts the item and jumps to endLabel; a failed test falls through to the next
                // test's label.
                int item = generatedMethodInfo.allocateLocal(ClassLiteral<Item>.Value);
                generator.storeLocal(item);
                // Atomic items are returned unchanged: load, test, reload and jump to endLabel.
                if (maybeAtomic != 0)
                {
                    com.weldelia.bytecode.util.LabelInfo notAtomic = generatedMethodInfo.newLabel("notAtomicLab");
                    generator.loadLocal(item);
                    generator.ifNotInstance(ClassLiteral<AtomicValue>.Value, notAtomic);
                    generator.loadLocal(item);
                    generator.goTo(endLabel);
                    generatedMethodInfo.placeLabel(notAtomic);
                }
                if (maybeNode != 0)
                {
                    com.weldelia.bytecode.util.LabelInfo notNode = generatedMethodInfo.newLabel("notNodeLab");
                    generator.loadLocal(item);
                    generator.ifNotInstance(ClassLiteral<NodeInfo>.Value, notNode);
                    generator.loadLocal(item);
                    generator.checkClass(ClassLiteral<NodeInfo>.Value);
                    generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize", new Class[0]);
                    generator.checkClass(ClassLiteral<AtomicValue>.Value);
                    generator.goTo(endLabel);
                    generatedMethodInfo.placeLabel(notNode);
                }
                if (maybeExternal != 0)
                {
                    com.weldelia.bytecode.util.LabelInfo notExternal = generatedMethodInfo.newLabel("notExternalLab");
                    generator.loadLocal(item);
                    // ObjectValue is the runtime class checked for the external-object case, which
                    // converts the same way as the static external branch.
                    generator.ifNotInstance(ClassLiteral<ObjectValue>.Value, notExternal);
                    generator.loadLocal(item);
                    generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValue", new Class[0]);
                    generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new Class[] { ClassLiteral<CharSequence>.Value });
                    generator.goTo(endLabel);
                    generatedMethodInfo.placeLabel(notExternal);
                }
                if (maybeFunction != 0)
                {
                    com.weldelia.bytecode.util.LabelInfo notFunction = generatedMethodInfo.newLabel("notFunctionLab");
                    generator.loadLocal(item);
                    generator.ifNotInstance(ClassLiteral<FunctionItem>.Value, notFunction);
                    // The error is built once at compile time with code FOTY0013, marked as a type
                    // error and located at this expression. allocateStatic makes it available to
                    // the generated code, which throws it when the item is a function.
                    net.sf.saxon.trans.XPathException error = new net.sf.saxon.trans.XPathException("Cannot atomize a function item", "FOTY0013");
                    error.setIsTypeError(true);
                    error.setLocator((javax.xml.transform.SourceLocator)expression);
                    allocateStatic(compiler, error);
                    generator.throwException();
                    generator.loadLocal(item);
                    generator.goTo(endLabel);
                    generatedMethodInfo.placeLabel(notFunction);
                }
                // No test matched, or none were emitted, so the stored item is reloaded unchanged
                // as the result.
                generator.loadLocal(item);
            }
            // All jumps meet here with exactly one value on the stack.
            generatedMethodInfo.placeLabel(endLabel);
        }

        /// <summary>
        /// Handles only String or CharSequence targets for untyped atomizers; any other target
        /// class, or a typed atomizer, is passed to the base class unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        [LineNumberTable(new byte[]
			{
				90, 127, 4, 103, 108, 103, 103, 107, 136, 173, 
				191, 19, 102, 118, 109, 112, 109, 102, 141, 108, 108, 
				104, 104, 104, 102, 104, 168, 114, 109, 141, 102, 109, 
				107, 109, 109, 127, 7, 136, 104, 107, 109, 158, 136, 
				102, 109, 107, 136, 133, 135, 99, 100, 109, 102, 109, 
				109, 107, 168, 118, 104, 182, 100, 200, 98, 139
			})]
        public override void compileToPrimitive(
            com.weldelia.bytecode.util.CompilerService compiler,
            net.sf.saxon.expr.Expression expression,
            Class requiredClass,
            com.weldelia.bytecode.util.OnEmpty onEmpty)
        {
            if ((object)requiredClass == (object)ClassLiteral<java.lang.String>.Value ||
                (object)requiredClass == (object)ClassLiteral<CharSequence>.Value)
            {
                // Typed atomization can yield non-string atomic values, so only the untyped case
                // takes the string shortcuts below.
                if (!((Atomizer)expression).isUntyped())
                {
                    base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
                    return;
                }
                Atomizer atomizer = (Atomizer)expression;
                Expression baseExpression = ((Atomizer)expression).getBaseExpression();
                com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
                com.weldelia.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
                visitAnnotation(compiler, "AtomizerCompiler-String");
                visitLineNumber(compiler, generator, expression);
                int required = Cardinality.allowsZero(atomizer.getCardinality()) ? 1 : 0;
                com.weldelia.bytecode.util.LabelInfo endLabel;
                // Fast path for an axis step with axis code 2 and a name test. Instead of building
                // an iterator, the value is read directly from the context node with
                // getAttributeValue.
                if (baseExpression is AxisExpression && ((AxisExpression)baseExpression).getAxis() == 2 && ((AxisExpression)baseExpression).getNodeTest() is NameTest)
                {
                    compiler.generateGetContext();
                    generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
                    endLabel = generatedMethodInfo.newLabel("attToStringExit");
                    // When the context may be absent, a null context item throws the prebuilt
                    // XPDY0002 error rather than reaching the casts below.
                    if (((AxisExpression)baseExpression).isContextPossiblyUndefined())
                    {
                        com.weldelia.bytecode.util.LabelInfo notUndefined = generatedMethodInfo.newLabel("notUndef");
                        generator.dup();
                        generator.ifNonNull(notUndefined.label());
                        net.sf.saxon.trans.XPathException error = new net.sf.saxon.trans.XPathException("Context item for attribute axis step is absent");
                        error.setErrorCode("XPDY0002");
                        error.setIsTypeError(false);
                        error.setLocator((javax.xml.transform.SourceLocator)expression);
                        allocateStatic(compiler, error);
                        generator.throwException();
                        generator.goTo(endLabel);
                        generatedMethodInfo.placeLabel(notUndefined);
                    }
                    NameTest test = (NameTest)((AxisExpression)baseExpression).getNodeTest();
                    com.weldelia.bytecode.util.LabelInfo hasFing = generatedMethodInfo.newLabel("hasFing");
                    com.weldelia.bytecode.util.LabelInfo gotAttribute = generatedMethodInfo.newLabel("gotAttribute");
                    // The choice is made at runtime. A FingerprintedNode is queried by its integer
                    // fingerprint; any other node is queried by namespace URI and local part, both
                    // pushed as constants from the NameTest. Both paths meet at gotAttribute with
                    // the value, or null, on the stack.
                    generator.dup();
                    generator.ifInstance(ClassLiteral<FingerprintedNode>.Value, hasFing);
                    generator.checkClass(ClassLiteral<NodeInfo>.Value);
                    generator.push(test.getNamespaceURI());
                    generator.push(test.getLocalPart());
                    generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getAttributeValue", new Class[] { ClassLiteral<java.lang.String>.Value, ClassLiteral<java.lang.String>.Value });
                    generator.goTo(gotAttribute);
                    generatedMethodInfo.placeLabel(hasFing);
                    generator.checkClass(ClassLiteral<FingerprintedNode>.Value);
                    generator.push(test.getFingerprint());
                    generator.invokeInstanceMethod(ClassLiteral<FingerprintedNode>.Value, "getAttributeValue", new Class[] { Integer.TYPE });
                    generatedMethodInfo.placeLabel(gotAttribute);
                    // A non-null value is the result. A null one is handed to
                    // handleEmptyStringResult, which applies the onEmpty policy before endLabel.
                    generator.dup();
                    generator.ifNonNull(endLabel.label());
                    handleEmptyStringResult(onEmpty, generator, generatedMethodInfo, endLabel);
                    generatedMethodInfo.placeLabel(endLabel);
                }
                else
                {
                    // General path: compile the operand to a single item and take its string
                    // value.
                    compiler.compileToItem(baseExpression);
                    endLabel = null;
                    // The null check is emitted only when the cardinality allows zero. Otherwise
                    // endLabel stays null and is never placed.
                    if (required != 0)
                    {
                        com.weldelia.bytecode.util.LabelInfo notNull = generatedMethodInfo.newLabel("ACstrNotNull");
                        generator.dup();
                        generator.ifNonNull(notNull.label());
                        endLabel = generatedMethodInfo.newLabel("itemToStringExit");
                        // endLabel is passed to handleEmptyStringResult and placed after the
                        // string conversion below, so a jump to it from the empty handling
                        // bypasses getStringValueCS.
                        handleEmptyStringResult(onEmpty, generator, generatedMethodInfo, endLabel);
                        generatedMethodInfo.placeLabel(notNull);
                    }
                    generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
                    // getStringValueCS yields a CharSequence. A String target adds a toString
                    // call, while a CharSequence target uses the value as it is.
                    if ((object)requiredClass == (object)ClassLiteral<java.lang.String>.Value)
                    {
                        generator.invokeInstanceMethod(ClassLiteral<java.lang.Object>.Value, "toString", new Class[0]);
                    }
                    if ((object)endLabel != null)
                    {
                        generatedMethodInfo.placeLabel(endLabel);
                    }
                }
            }
            else
            {
                base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
            }
        }

        /// <summary>
        /// Wraps the operand's iterator in an atomizing iterator. Each branch follows the new, dup,
        /// compile argument, invoke constructor pattern, so the constructed object is left on the
        /// stack. An AxisExpression operand is checked first and gets AxisAtomizingIterator even
        /// when the atomizer is untyped; otherwise untyped atomizers use UntypedAtomizingIterator
        /// and all others use AtomizingIterator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
			{
				160, 124, 108, 103, 107, 108, 104, 112, 102, 103, 
				104, 122, 126, 99, 112, 102, 103, 104, 155, 112, 102, 
				103, 104, 153
			})]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToIterator(
            com.weldelia.bytecode.util.CompilerService compiler,
            net.sf.saxon.expr.Expression expression)
        {
            Expression baseExpression = ((Atomizer)expression).getBaseExpression();
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "AtomizerCompiler-Itr");
            int isUntyped = ((Atomizer)expression).isUntyped() ? 1 : 0;
            if (baseExpression is AxisExpression)
            {
                generator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<AxisAtomizingIterator>.Value));
                generator.dup();
                compiler.compileToIterator(baseExpression);
                visitLineNumber(compiler, generator, expression);
                // The axis operand compiles to a SequenceIterator, but the AxisAtomizingIterator
                // constructor takes an AxisIterator, so a cast is emitted between them.
                generator.cast(org.objectweb.asm.Type.getType(ClassLiteral<SequenceIterator>.Value), org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.tree.iter.AxisIterator>.Value));
                generator.invokeConstructor(ClassLiteral<AxisAtomizingIterator>.Value, new Class[] { ClassLiteral<net.sf.saxon.tree.iter.AxisIterator>.Value });
            }
            else if (isUntyped != 0)
            {
                generator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.tree.iter.UntypedAtomizingIterator>.Value));
                generator.dup();
                compiler.compileToIterator(baseExpression);
                visitLineNumber(compiler, generator, expression);
                generator.invokeConstructor(ClassLiteral<net.sf.saxon.tree.iter.UntypedAtomizingIterator>.Value, new Class[] { ClassLiteral<SequenceIterator>.Value });
            }
            else
            {
                generator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.tree.iter.AtomizingIterator>.Value));
                generator.dup();
                compiler.compileToIterator(baseExpression);
                visitLineNumber(compiler, generator, expression);
                generator.invokeConstructor(ClassLiteral<net.sf.saxon.tree.iter.AtomizingIterator>.Value, new Class[] { ClassLiteral<SequenceIterator>.Value });
            }
        }
    }
}
