/*
 * Generates JVM bytecode for an attribute whose name is fixed at compile time, in one of two
 * forms. compileToPush writes it straight to the current receiver, and compileToItem builds it as
 * a parentless Orphan node that is returned as an item. Both paths compute the string value with
 * compileToPrimitive and then emit validation code. generateAttributeValidationPushCode works on a
 * bare value on the operand stack. validateOrphanAttribute works on the finished orphan and sets
 * its type annotation. Each helper expects an exact operand stack layout on entry and leaves a
 * matching layout on exit, so the order of emitted instructions in the callers matters.
 */
using System.Runtime.CompilerServices;
using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
using net.sf.saxon.expr;
using AttributeCreator = net.sf.saxon.expr.instruct.AttributeCreator;
using FixedAttribute = net.sf.saxon.expr.instruct.FixedAttribute;
using ValidatingInstruction = net.sf.saxon.expr.instruct.ValidatingInstruction;
using Location = net.sf.saxon.expr.parser.Location;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using Configuration = net.sf.saxon.Configuration;
using XPathContext = net.sf.saxon.expr.XPathContext;
using Validation = net.sf.saxon.lib.Validation;
using NodeName = net.sf.saxon.om.NodeName;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using StandardNames = net.sf.saxon.om.StandardNames;
using Orphan = net.sf.saxon.tree.util.Orphan;
using XPathException = net.sf.saxon.trans.XPathException;
using Whitespace = net.sf.saxon.value.Whitespace;

using ikvm.@internal;
using IKVM.Attributes;
using CharSequence = java.lang.CharSequence;
using JavaException = java.lang.Exception;
using JavaClass = java.lang.Class;
using JavaString = java.lang.String;

using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
using SimpleType = net.sf.saxon.type.SimpleType;
using SchemaType = net.sf.saxon.type.SchemaType;
using Type = net.sf.saxon.type.Type;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	/// Generate code to create an attribute node
	/// </summary>

	public class FixedAttributeCompiler : ToPushCompiler
	{

		/// <summary>
		///  Generate a set of instructions to validate an attribute expression
		/// </summary>
		/// <param name="instr">the instruction to be used for source information</param>
		/// <param name="nodeName">the name of the attribute (may be null if nodeNameVar used)</param>
		/// <param name="nodeNameVar">the local variable in which the name is stored (may be -1 if nodeName used)</param>
		/// <exception cref="CannotCompileException">if compilation fails</exception>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 30, 103, 135, 235, 69, 102, 108, 102, 107, 113, 159, 15, 108, 108, 108, 140, 135, 252, 76, 103, 140, 111, 235, 71, 134, 140, 134, 99, 201, 135, 150, 134, 172, 108, 108, 109, 143, 103, 127, 15, 135, 134, 134, 134, 134, 109, 168, 232, 71, 158, 102, 123, 158, 102, 113, 158, 102, 103, 158, 134, 170 })]
		protected internal static void generateAttributeValidationPushCode(CompilerService compiler, ValidatingInstruction instr, NodeName nodeName, int nodeNameVar)
		{
			// Two mutually exclusive cases are generated. With an explicit schema type, the value
			// is checked with SimpleType.validateContent. With no type but strict or lax
			// validation, the check goes to Configuration.validateAttribute. With neither, no code
			// is emitted and the value passes through unchanged. In every case the value is on top
			// of the stack on entry and is still there on exit.
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			SchemaType attributeType = instr.getSchemaType();
			if (attributeType != null) {
				// The value is duplicated because validateContent consumes its argument; the copy
				// left below is what the caller later writes out.
				generator.dup();
				ExpressionCompiler.allocateStatic(compiler, attributeType);
				// stack: [SimpleValue], [value], SimpleType
				generator.swap();
				ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.expr.instruct.DummyNamespaceResolver.getInstance());
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
				// validateContent returns null when the value is valid and a failure object
				// otherwise, and that result drives the branch below.
				generator.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "validateContent", new JavaClass[] { ClassLiteral<CharSequence>.Value, ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value, ClassLiteral<net.sf.saxon.lib.ConversionRules>.Value });
				// stack: [SimpleValue], check value is null
				LabelInfo valFail = methodInfo.newLabel("valFail");
				LabelInfo valSuccess = methodInfo.newLabel("valSuccess");
				// A non-null result jumps to valFail. The test consumes the result on either path,
				// so only the value is left. On success, control skips the error code and goes to
				// valSuccess.
				generator.ifNonNull(valFail.label());
				generator.goTo(valSuccess.label());
				methodInfo.placeLabel(valFail);
				// The emitted code raises XTTE1540 with the instruction's location, so a value
				// that does not match the declared type stops evaluation at run time.
				compiler.generateDynamicError("Invalid attribute", "XTTE1540", ((Expression) instr).getLocation(), true);
				methodInfo.placeLabel(valSuccess);
				generator.showMessage(compiler, "Attribute validation succeeded");
			}
			if (attributeType == null && (instr.getValidationAction() == Validation.STRICT ||
					instr.getValidationAction() == Validation.LAX)) {
				// Strict or lax validation with no declared type asks the configuration to
				// validate the value against the attribute name. The value is duplicated so that
				// one copy survives beneath the call's arguments.
				generator.dup();
				// stack: [SimpleValue], [SimpleValue], configuration
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
				generator.swap();
				// stack: [SimpleValue], configuration, [SimpleValue]
				if (nodeName != null) {
					// A known name is embedded as a constant. Otherwise the name is loaded from
					// local nodeNameVar, so callers must supply one or the other: a non-null
					// nodeName, or a valid local index.
					ExpressionCompiler.allocateStatic(compiler, nodeName);
				} else {
					generator.loadLocal(nodeNameVar);
				}
				generator.invokeInstanceMethod(ClassLiteral<NodeName>.Value, "getStructuredQName", new JavaClass[0]);
				// stack: configuration, [SimpleValue], QName
				generator.swap();
				// stack: configuration, QName [SimpleValue]
				generator.push(instr.getValidationAction());
				// stack: configuration, QName [SimpleValue], validate
				LabelInfo startTryCatchBlock = methodInfo.newLabel("L0");
				LabelInfo endTryCatchBlock = methodInfo.newLabel("L1");
				LabelInfo handlerLabel = methodInfo.newLabel("L2");
				// The validateAttribute call is wrapped in a try region from L0 to L1, whose
				// handler at L2 catches ValidationException. This lets a failure be rethrown as an
				// XPathException.
				generator.visitTryCatchBlock(startTryCatchBlock, endTryCatchBlock, handlerLabel, "net/sf/saxon/type/ValidationException");
				methodInfo.placeLabel(startTryCatchBlock);
				// stack: configuration, QName [SimpleValue], validate
				generator.invokeInstanceMethod(ClassLiteral<Configuration>.Value, "validateAttribute", new JavaClass[] { ClassLiteral<net.sf.saxon.om.StructuredQName>.Value, ClassLiteral<CharSequence>.Value, java.lang.Integer.TYPE });
				methodInfo.placeLabel(endTryCatchBlock);
				// stack: value+type annotation
				generator.dupX2();
				generator.pop();
				generator.swap();
				generator.pop();
				// stack : value+type annotation
				LabelInfo catchEnd = methodInfo.newLabel("end");
				// The normal path jumps over the handler to catchEnd.
				generator.goTo(catchEnd);
				methodInfo.placeLabel(handlerLabel);
				// stack : [SimpleValue+TypeAnnotation, ValidationException]
				generator.invokeStaticMethod(ClassLiteral<XPathException>.Value, "makeXPathException", new JavaClass[] { ClassLiteral<JavaException>.Value });
				// stack : [SimpleValue+TypeAnnotation, XPathException]
				generator.dup();
				// Strict validation reports XTTE1510 and lax validation reports XTTE1515; these
				// are the only two actions that can reach this branch.
				generator.push((instr.getValidationAction() == Validation.STRICT) ? "XTTE1510" : "XTTE1515");
				generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value, "maybeSetErrorCode", new JavaClass[] { ClassLiteral<JavaString>.Value });
				// stack : [SimpleValue+TypeAnnotation, XPathException]
				generator.dup();
				ExpressionCompiler.allocateStatic(compiler, ((Expression) instr).getLocation());
				// stack : [SimpleValue+TypeAnnotation, XPathException, XPathException, Location]
				generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value, "maybeSetLocation", new JavaClass[] { ClassLiteral<Location>.Value });
				// stack : [SimpleValue+TypeAnnotation, XPathException]
				generator.dup();
				generator.push(true);
				// stack : [SimpleValue+TypeAnnotation, XPathException, XPathException, boolean]
				generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value, "setIsTypeError", new JavaClass[] { java.lang.Boolean.TYPE });
				// stack : [SimpleValue+TypeAnnotation, XPathException]
				generator.throwException();
				// Only the normal path reaches this label, with the validated value on top of the
				// stack.
				methodInfo.placeLabel(catchEnd);
			}
		}

		/// <summary>
		/// Generate code to validate an orphan attribute, and allocate the correct type code to it
		/// </summary>
		/// <param name="compiler">
		///             the compiler service used to generate the compiled code
		/// </param>
		/// <param name="instr">
		///             the instruction to be compiled
		/// </param>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 126, 103, 135, 107, 109, 108, 38, 170, 102, 118, 108, 102, 107, 113, 255, 15, 76, 108, 108, 108, 140, 135, 151, 103, 140, 102, 108, 126, 133, 106, 235, 69, 134, 134, 140, 134, 134, 150, 134, 150, 140, 159, 15, 223, 1, 102, 104, 142, 166, 159, 1 })]
		internal static void validateOrphanAttribute(CompilerService compiler, AttributeCreator instr)
        {
            // stack: orphan
            Generator generator = compiler.getCurrentGenerator();
            // Unlike the push path, this works on a finished Orphan on top of the stack and reads
            // the string value and name from the node itself. On the non-error paths it leaves
            // that same orphan on the stack with its type annotation set.
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            SchemaType attributeType = instr.getSchemaType();
            if (attributeType != null)
            {
                if (attributeType.isNamespaceSensitive())
                {
                    // For a namespace-sensitive type, no validation code is generated; the emitted
                    // code raises XTTE1545 instead, because a parentless attribute has no element
                    // to supply namespace bindings.
                    compiler.generateDynamicError("Cannot validate a parentless attribute whose content is namespace-sensitive", "XTTE1545", instr.getLocation(), true);
                }
                else
                {
                    // stack: orphan
                    generator.dup();
                    // stack: orphan, orphan
                    generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new JavaClass[0]);
                    // stack: orphan, value
                    ExpressionCompiler.allocateStatic(compiler, attributeType);
                    // stack: orphan, value, type
                    generator.swap();
                    ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.expr.instruct.DummyNamespaceResolver.getInstance());
                    ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
                    // stack: orphan, type, value, dummyNSResolver, conversionRules
                    generator.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "validateContent", new JavaClass[] { ClassLiteral<CharSequence>.Value, ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value, ClassLiteral<net.sf.saxon.lib.ConversionRules>.Value });
                    // stack: orphan, ValidationFailure
                    LabelInfo valFail = methodInfo.newLabel("valFail");
                    LabelInfo valSuccess = methodInfo.newLabel("valSuccess");
                    // This uses the same test as generateAttributeValidationPushCode, where null
                    // means valid. On success the orphan is then annotated with the declared type.
                    generator.ifNonNull(valFail.label());
                    // stack: orphan
                    generator.goTo(valSuccess.label());
                    methodInfo.placeLabel(valFail);
                    compiler.generateDynamicError("Invalid attribute", "XTTE1540", instr.getLocation(), true);
                    methodInfo.placeLabel(valSuccess);
                    generator.showMessage(compiler, "Attribute validation succeeded");
                    // stack: orphan
                    generator.dup();
                    // stack: orphan, orphan
                    ExpressionCompiler.allocateStatic(compiler, attributeType);
                    // stack: orphan, orphan, type
                    generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new JavaClass[] { ClassLiteral<SchemaType>.Value });
                    // stack: orphan
                }
            }
            else if (instr.getValidationAction() == Validation.STRICT ||
                    instr.getValidationAction() == Validation.LAX)
            {
                // stack: orphan
                generator.dup();
                // stack: orphan, orphan
                generator.dup();
                // stack: orphan, orphan, orphan
                ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
                // stack: orphan, orphan, orphan, configuration
                generator.swap();
                // stack: orphan, orphan, configuration, orphan
                generator.dup();
                // The name code and string value are both read from the orphan. The dup before
                // getNameCode keeps a reference for the getStringValueCS call that follows. The
                // result of validateAttribute then becomes the argument of setTypeAnnotation on
                // the second orphan copy, so the first copy remains as the result.
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNameCode", new JavaClass[0]);
                // stack: orphan, orphan, configuration, orphan, nameCode
                generator.swap();
                // stack: orphan, orphan, configuration, nameCode, orphan
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new JavaClass[0]);
                // stack: orphan, orphan, configuration, nameCode, value
                generator.push(instr.getValidationAction());
                // stack: orphan, orphan, configuration, nameCode, value, validate
                generator.invokeInstanceMethod(ClassLiteral<Configuration>.Value, "validateAttribute", new JavaClass[] { java.lang.Integer.TYPE, ClassLiteral<CharSequence>.Value, java.lang.Integer.TYPE });
                // stack: orphan, orphan, type
                generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new JavaClass[] { ClassLiteral<SchemaType>.Value });
            }
            else
            {
                // stack: orphan
                generator.dup();
                // stack: orphan, orphan
                if (attributeType != null)
                {
                    ExpressionCompiler.allocateStatic(compiler, attributeType);
                }
                else
                {
                    // With no declared type and no strict or lax validation, the annotation is set
                    // to null.
                    generator.pushNull();
                }
                // stack: orphan, orphan, type
                generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setTypeAnnotation", new JavaClass[] { ClassLiteral<SchemaType>.Value });
                // stack: orphan
            }
        }

        /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 160, 81, 115 })]
        private void pushNodeName(CompilerService compiler, Expression expression)
        {
            // The fixed attribute name is embedded as a static constant of the generated class;
            // compileToItem calls this to name the orphan.
            ExpressionCompiler.allocateStatic(compiler, ((FixedAttribute) expression).getAttributeName());
        }

		[LineNumberTable(27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FixedAttributeCompiler() : base()
		{
		}

		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 175, 103, 103, 103, 103, 104, 104, 104, 168, 102, 103, 104, 100, 142, 213, 145, 137, 109, 222, 104, 104, 127, 33 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
		/* stack[...,SequenceReceiver] */
			Generator generator = compiler.getCurrentGenerator();
			// This pushes the receiver, name, type and string value in the order
			// Receiver.attribute expects, and runs validation over the value. It then appends the
			// location and option flags and emits the call.
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			FixedAttribute attInstr = (FixedAttribute) expression; // avoid repeated casting
			Expression valueExpr = attInstr.getSelect();
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			// The name is evaluated at compile time with a null context, so it becomes a constant
			// rather than something computed at run time.
			NodeName nameCode = attInstr.evaluateNodeName(null);
			int options = attInstr.getOptions();
			Location location = attInstr.getLocation();
			compiler.generateGetReceiver();
			// stack: [..],receiver
			ExpressionCompiler.allocateStatic(compiler, nameCode);
			// stack: [..],receiver,nameCode
			SimpleType attributeType = attInstr.getSchemaType();
			// Without a schema type, the attribute is written as untypedAtomic.
			if (attributeType != null) {
				ExpressionCompiler.allocateStatic(compiler, attInstr.getSchemaType());
			} else {
				generator.getStaticField(ClassLiteral<BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<BuiltInAtomicType>.Value);
			}
			// stack: [..],receiver,nameCode,type
			compiler.compileToPrimitive(valueExpr, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
		/* stack: [SequenceReceiver, NodeName, schemaType, Value ] */
			generateAttributeValidationPushCode(compiler, attInstr, nameCode, -1);
			// Only xml:id has its whitespace collapsed, applied to the value on top of the stack
			// after validation has run.
			if (nameCode.getFingerprint() == StandardNames.XML_ID) {
				generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "collapseWhitespace", new JavaClass[] { ClassLiteral<CharSequence>.Value });
			}
			// The location and the instruction's option bits are pushed last, as the final two
			// arguments of Receiver.attribute.
			ExpressionCompiler.allocateStatic(compiler, location);
			// stack: [SequenceReceiver, nameCode, type, value, locationId]
			generator.push(options);
			// stack: [SequenceReceiver, nameCode, type, value, locationId, options]
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "attribute", new JavaClass[] { ClassLiteral<NodeName>.Value, ClassLiteral<SimpleType>.Value, ClassLiteral<CharSequence>.Value, ClassLiteral<Location>.Value, java.lang.Integer.TYPE });
		/* stack: [..., SequenceReceiver ]
		 */
		}

		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 160, 87, 103, 103, 102, 118, 108, 103, 103, 168, 107, 102, 108, 217, 102, 103, 222, 102, 104, 222, 102, 114, 158, 169 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			// This builds a new Orphan attribute node in the generated code: it is constructed
			// with the configuration, then given its kind, name and string value. Each setter is
			// preceded by dup because the setter consumes the reference. validateOrphanAttribute
			// then leaves the finished node on the stack as the item.
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getConfiguration", new JavaClass[0]);
			// stack: [..., configuration]
			int configurationLocalVar = methodInfo.allocateLocal(ClassLiteral<Configuration>.Value);
			generator.storeLocal(configurationLocalVar);
		/* stack:[...] */
			FixedAttribute expr = (FixedAttribute) expression;
			Expression valueExpr = expr.getSelect();
			// This is the usual JVM construction pattern: the uninitialised reference is
			// duplicated, so one copy remains after invokeConstructor consumes the other.
			generator.newInstance(ClassLiteral<Orphan>.Value);
			// stack: ..., orphan
			generator.dup();
			// stack: ..., orphan, orphan
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
			// stack: ..., orphan, orphan, configuration
			generator.invokeConstructor(ClassLiteral<Orphan>.Value, new JavaClass[] {ClassLiteral<Configuration>.Value});
			// stack: ..., orphan(constructed)
			generator.dup();
			// stack: ..., orphan, orphan
			generator.push(Type.ATTRIBUTE);
			// stack: ..., orphan, orphan, Type.ATTRIBUTE
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeKind", new JavaClass[] { java.lang.Short.TYPE });
			// stack: ..., orphan(nodeKindSet)
			generator.dup();
			// pushNodeName leaves the constant name above the duplicated orphan, which is the
			// argument setNodeName needs.
			pushNodeName(compiler, expression);
			// stack: ..., orphan, orphan, NodeName
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeName", new JavaClass[] { ClassLiteral<NodeName>.Value });
			// stack: ..., orphan(attr-named)
			generator.dup();
			// As on the push path, an empty select gives an empty string value rather than no
			// node.
			compiler.compileToPrimitive(valueExpr, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			// stack: ..., orphan, orphan, value
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setStringValue", new JavaClass[] { ClassLiteral<CharSequence>.Value });
			// stack: ..., orphan(valued)
			validateOrphanAttribute(compiler, expr);
		}
	}
}
