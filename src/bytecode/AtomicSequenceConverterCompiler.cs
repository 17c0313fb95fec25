/*
 * Emits JVM bytecode for an atomic sequence converter expression in three forms: as a single item,
 * as a string or CharSequence, and as an iterator. Each form first compiles the base expression
 * with the same compiler, then adds code that converts what it leaves on the operand stack. When
 * the base may be empty, the string path rewrites the caller's empty-value policy to jump to a
 * local label. It then emits a tail at that label that pushes the result the original policy asks
 * for. prepareForEmptiness and postpareForEmptiness must always be called as a pair around one
 * base compilation, sharing the same flag and label.
 */
namespace com.weldelia.bytecode
{
    using System.Runtime.CompilerServices;

	
	/// <summary>
	/// Adds item and string paths on top of the iterator-based compilation it inherits; any other
	/// required class goes to the base class.
	/// </summary>
	public class AtomicSequenceConverterCompiler:ToIteratorCompiler
	{
		/// <summary>
		/// When the flag is set, replaces the caller's policy with an unwind-and-jump to lExit.
		/// Empty base input then leaves the primitive code path instead of producing a value;
		/// otherwise the policy is returned unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 105, 163, 99, 136})]
		private com.weldelia.bytecode.util.OnEmpty prepareForEmptiness(com.weldelia.bytecode.util.OnEmpty onEmpty, bool handleEmptiness, com.weldelia.bytecode.util.LabelInfo lExit)
		{
			int handleEmptiness_2 = handleEmptiness?1:0;
			if (handleEmptiness_2 != 0)
			{
				onEmpty = new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(lExit);
			}
			return onEmpty;
		}

		/// <summary>
		/// Emits the landing code for the jump set up by prepareForEmptiness. The normal path jumps
		/// over it, so both paths reach the new exit label with exactly one reference on the stack.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 103, 131, 99, 108, 103, 136, 104, 109, 104, 136, 139, 135})]
		private void  postpareForEmptiness(com.weldelia.bytecode.util.OnEmpty onEmpty, com.weldelia.bytecode.util.Generator gen, com.weldelia.bytecode.util.GeneratedMethodInfo meth, bool handleEmptiness, com.weldelia.bytecode.util.LabelInfo lExit)
		{
			int handleEmptiness_3 = handleEmptiness?1:0;
			if (handleEmptiness_3 != 0)
			{
				com.weldelia.bytecode.util.LabelInfo lEnd = meth.newLabel("exit");
				gen.goTo(lEnd);
				meth.placeLabel(lExit);
				// Only the caller's original policy is consulted here, not the rewritten one, so
				// the pushed value matches what the caller asked for on empty input.
				if (onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnEmptyString)
				{
					gen.push("");
				}
				else if (onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnNull)
				{
					gen.pushNull();
				}
				else
				{
					// No other policy reaches here through compileToPrimitive, because an
					// unwind-and-jump policy turns the flag off.
					throw new global::java.lang.AssertionError();
				}
				meth.placeLabel(lEnd);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(21)]
		public AtomicSequenceConverterCompiler():base()
		{
		}

		/// <summary>
		/// Leaves one item on the operand stack: null for empty input, otherwise the converted
		/// atomic value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 177, 108, 108, 103, 103, 107, 136, 141, 103, 107, 109, 109, 102, 109, 102, 102, 104, 136, 104, 118, 159, 1, 103, 102, 107, 126, 150, 104})]
		[global::IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.Expression baseExp = ((net.sf.saxon.expr.AtomicSequenceConverter) expression).getBaseExpression();
			net.sf.saxon.type.Converter converter = ((net.sf.saxon.expr.AtomicSequenceConverter) expression).getConverter();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			com.weldelia.bytecode.util.LabelInfo lEnd = meth.newLabel("endASC");
			// The base leaves its item, possibly null, on the stack.
			compiler.compileToItem(baseExp);
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item-Returned");
			if (net.sf.saxon.value.Cardinality.allowsZero(baseExp.getCardinality()))
			{
				com.weldelia.bytecode.util.LabelInfo notNull = meth.newLabel("notNullASC");
				// The item is duplicated because ifNonNull consumes one copy. On the null path the
				// remaining copy is popped and replaced by null, so the stack height matches the
				// converted path at lEnd.
				gen.dup();
				gen.ifNonNull(notNull.label());
				gen.pop();
				gen.pushNull();
				gen.goTo(lEnd);
				meth.placeLabel(notNull);
			}
			// String conversion skips the converter object: it takes the item's string value and
			// wraps it with StringValue.makeStringValue.
			if (converter is net.sf.saxon.type.Converter.ToStringConverter)
			{
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, "getStringValueCS", new global::java.lang.Class[0]);
				gen.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new global::java.lang.Class[]{global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value});
			}
			else
			{
				// Places the converter on the stack, and the swap puts the item back on top. The
				// item is then cast to AtomicValue and passed to convert, whose ConversionResult
				// asAtomic gives the atomic result.
				ExpressionCompiler.allocateStatic(compiler, converter);
				gen.swap();
				gen.checkClass(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.type.Converter>.Value, "convert", new global::java.lang.Class[]{global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value});
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.type.ConversionResult>.Value, "asAtomic", new global::java.lang.Class[0]);
			}
			meth.placeLabel(lEnd);
		}

		/// <summary>
		/// Handles only String and CharSequence targets. The branch is chosen by the primitive type
		/// code of the base item type; codes 533, 517 and 516 compile the base to a numeric
		/// primitive and format it with a static toString method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{20, 115, 108, 108, 103, 103, 107, 136, 110, 100, 156, 116, 114, 110, 110, 126, 147, 114, 110, 110, 126, 147, 105, 110, 110, 126, 147, 105, 110, 110, 126, 147, 114, 207, 141, 103, 107, 112, 109, 102, 141, 105, 102, 107, 109, 105, 102, 102, 106, 105, 105, 114, 104, 109, 98, 139, 136, 118, 104, 150, 136, 98, 139})]
		[global::IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			if (object.ReferenceEquals(requiredClass, global::ikvm.@internal.ClassLiteral<string>.Value) || object.ReferenceEquals(requiredClass, global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value))
			{
				net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
				net.sf.saxon.expr.Expression exp0 = ((net.sf.saxon.expr.AtomicSequenceConverter) expression).getBaseExpression();
				com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
				com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item");
				ExpressionCompiler.visitLineNumber(compiler, gen, expression);
				int itemType = exp0.getItemType(th).getPrimitiveType();
				com.weldelia.bytecode.util.OnEmpty newOnEmpty = onEmpty;
				// Set only when the base may be empty and the caller has not already asked for an
				// unwind-and-jump, which already knows where to go on empty input.
				int handleEmptiness = (net.sf.saxon.value.Cardinality.allowsZero(exp0.getCardinality()) && !(newOnEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))?1:0;
				// The label exists only when the flag is set; the helpers never touch it
				// otherwise.
				com.weldelia.bytecode.util.LabelInfo lExit = handleEmptiness == 0?null:meth.newLabel("handleEmpty");
				// For code 533 an int is tried first, then a long, and a value in range for
				// neither falls to the generic item path.
				if (itemType == 533 && compiler.isInRangeForInt(exp0))
				{
					newOnEmpty = prepareForEmptiness(newOnEmpty, handleEmptiness != 0, lExit);
					// Traced with ReturnNull and a possibly empty base: the int code jumps to
					// handleEmpty on empty input; otherwise Integer.toString runs and jumps to
					// exit, while handleEmpty pushes null.
					compiler.compileToPrimitive(exp0, global::java.lang.Integer.TYPE, newOnEmpty);
					gen.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Integer>.Value, "toString", new global::java.lang.Class[]{global::java.lang.Integer.TYPE});
					postpareForEmptiness(onEmpty, gen, meth, handleEmptiness != 0, lExit);
				}
				else if (itemType == 533 && compiler.isInRangeForLong(exp0))
				{
					newOnEmpty = prepareForEmptiness(newOnEmpty, handleEmptiness != 0, lExit);
					compiler.compileToPrimitive(exp0, global::java.lang.Long.TYPE, newOnEmpty);
					gen.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Long>.Value, "toString", new global::java.lang.Class[]{global::java.lang.Long.TYPE});
					postpareForEmptiness(onEmpty, gen, meth, handleEmptiness != 0, lExit);
				}
				else if (itemType == 517)
				{
					newOnEmpty = prepareForEmptiness(newOnEmpty, handleEmptiness != 0, lExit);
					compiler.compileToPrimitive(exp0, global::java.lang.Double.TYPE, newOnEmpty);
					gen.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "doubleToString", new global::java.lang.Class[]{global::java.lang.Double.TYPE});
					postpareForEmptiness(onEmpty, gen, meth, handleEmptiness != 0, lExit);
				}
				else if (itemType == 516)
				{
					newOnEmpty = prepareForEmptiness(newOnEmpty, handleEmptiness != 0, lExit);
					compiler.compileToPrimitive(exp0, global::java.lang.Float.TYPE, newOnEmpty);
					gen.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "floatToString", new global::java.lang.Class[]{global::java.lang.Float.TYPE});
					postpareForEmptiness(onEmpty, gen, meth, handleEmptiness != 0, lExit);
				}
				else if (itemType == 513 || itemType == 631)
				{
					// For codes 513 and 631 the base is compiled straight to the required class
					// with the caller's policy, and no conversion is emitted.
					compiler.compileToPrimitive(exp0, requiredClass, onEmpty);
				}
				else
				{
					// Generic path: builds the item, handles null according to the policy, then
					// takes its string value.
					com.weldelia.bytecode.util.LabelInfo lEnd = meth.newLabel("endASC");
					compiler.compileToItem(exp0);
					ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item-Returned");
					if (net.sf.saxon.value.Cardinality.allowsZero(exp0.getCardinality()))
					{
						com.weldelia.bytecode.util.LabelInfo notNull = meth.newLabel("notNullASC");
						// As in compileToItem, the duplicate is consumed by the null test, and
						// each branch pops the remaining null before pushing its own value.
						gen.dup();
						gen.ifNonNull(notNull.label());
						if (onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnEmptyString)
						{
							gen.pop();
							gen.push("");
							gen.goTo(lEnd);
						}
						else if (onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnNull)
						{
							gen.pop();
							gen.pushNull();
							gen.goTo(lEnd);
						}
						else if (onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)
						{
							// The StringValue class is pushed on the policy's unwind stack only
							// while its code is generated, to account for the null copy still on
							// the operand stack. It is popped afterwards so the shared stack is
							// unchanged for later uses of the policy.
							com.weldelia.bytecode.util.OnEmpty.UnwindAndJump onUnwindEmpty = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
							onUnwindEmpty.getUnwindStack().push(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
							onUnwindEmpty.generate(gen);
							onUnwindEmpty.getUnwindStack().pop();
						}
						else
						{
							// Policies other than the three handled ones cannot be compiled here.
							throw new global::java.lang.IllegalArgumentException();
						}
						meth.placeLabel(notNull);
					}
					// getStringValueCS yields a CharSequence, which already fits a CharSequence
					// target. A String target needs the extra toString call. The empty-string and
					// null branches jump straight to lEnd and skip both calls.
					gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, "getStringValueCS", new global::java.lang.Class[0]);
					if (object.ReferenceEquals(requiredClass, global::ikvm.@internal.ClassLiteral<string>.Value))
					{
						gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<object>.Value, "toString", new global::java.lang.Class[0]);
					}
					meth.placeLabel(lEnd);
				}
			}
			else
			{
				// Any other required class goes to the inherited handling.
				base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
			}
		}

		/// <summary>
		/// Leaves a new ItemMappingIterator on the stack that wraps the base iterator with a
		/// per-item mapping function and the constant true as its third argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 64, 108, 108, 103, 103, 139, 107, 235, 69, 112, 102, 103, 104, 117, 103, 223, 15, 107, 232, 71, 102, 135, 112, 102, 103, 103, 103, 159, 10})]
		[global::IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.Expression baseExp = ((net.sf.saxon.expr.AtomicSequenceConverter) expression).getBaseExpression();
			net.sf.saxon.type.Converter converter = ((net.sf.saxon.expr.AtomicSequenceConverter) expression).getConverter();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Itr");
			// The identity test against TO_STRING selects the shared TO_STRING_MAPPER field in
			// place of building a mapping function.
			if (converter == net.sf.saxon.type.Converter.TO_STRING)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-string");
				((global::org.objectweb.asm.commons.GeneratorAdapter) gen).newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value));
				// The standard new/dup pattern: one reference is consumed by the constructor, and
				// the other remains as the result.
				gen.dup();
				compiler.compileToIterator(baseExp);
				ExpressionCompiler.visitLineNumber(compiler, gen, expression);
				// Arguments are pushed in constructor order: base iterator, mapping function,
				// boolean.
				gen.getStaticField(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.AtomicSequenceConverter>.Value, "TO_STRING_MAPPER", global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.AtomicSequenceConverter.ToStringMappingFunction>.Value);
				gen.push(true);
				gen.invokeConstructor(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value, new global::java.lang.Class[]{global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingFunction>.Value, global::java.lang.Boolean.TYPE});
			}
			else
			{
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-1");
				ExpressionCompiler.visitLineNumber(compiler, gen, expression);
                // The mapping function is built at compile time around this converter, and
                // allocateStatic makes it available to the generated code as the second
                // constructor argument.
                net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction mf = new net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction();
				mf.setConverter(converter);
				((global::org.objectweb.asm.commons.GeneratorAdapter) gen).newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value));
				gen.dup();
				compiler.compileToIterator(baseExp);
				ExpressionCompiler.allocateStatic(compiler, mf);
				gen.push(true);
				gen.invokeConstructor(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value, new global::java.lang.Class[]{global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemMappingFunction>.Value, global::java.lang.Boolean.TYPE});
			}
		}
	}
}
