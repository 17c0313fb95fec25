/*
 * Generates JVM bytecode for an AtomicSequenceConverter expression, which turns each atomic value
 * of a base expression into another atomic type or into a string. Three entry points cover three
 * result shapes: a single item on the operand stack (null meaning empty), a Java String or
 * CharSequence, and a SequenceIterator. Each first has the compiler service emit code for the base
 * expression, then emits the conversion on top of what that code leaves on the stack. Converters
 * and mapping functions are built at compile time and handed to the generated code through
 * allocateStatic.
 */
using System;
using ExpressionCompiler = com.weldelia.ee.bytecode.ExpressionCompiler;
using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
using ReturnEmptyString = com.weldelia.ee.bytecode.util.OnEmpty.ReturnEmptyString;
using ReturnNull = com.weldelia.ee.bytecode.util.OnEmpty.ReturnNull;
using UnwindAndJump = com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump;
using Configuration = net.sf.saxon.Configuration;
using AtomicSequenceConverter = net.sf.saxon.expr.AtomicSequenceConverter;
using AtomicSequenceMappingFunction = net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction;
using ToStringMappingFunction = net.sf.saxon.expr.AtomicSequenceConverter.ToStringMappingFunction;
using Expression = net.sf.saxon.expr.Expression;
using ItemMappingIterator = net.sf.saxon.expr.ItemMappingIterator;
using Item = net.sf.saxon.om.Item;
using StandardNames = net.sf.saxon.om.StandardNames;
using IntegerValue = net.sf.saxon.value.IntegerValue;
using Cardinality = net.sf.saxon.value.Cardinality;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using FloatValue = net.sf.saxon.value.FloatValue;
using StringValue = net.sf.saxon.value.StringValue;
using Converter = net.sf.saxon.type.Converter;
using ToStringConverter = net.sf.saxon.type.Converter.ToStringConverter;
using Type = org.objectweb.asm.Type;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using NodeTest = net.sf.saxon.pattern.NodeTest;
using ikvm.@internal;
namespace com.weldelia.ee.bytecode
{
	
	
	
	
	
	
	
	
	
	
	
	
	
	
    /// <summary>
    /// Only compileToItem, compileToPrimitive for string targets and compileToIterator are
    /// specialised; other primitive targets fall back to the inherited ToIteratorCompiler
    /// behaviour.
    /// </summary>
    public class AtomicSequenceConverterCompiler:ToIteratorCompiler
	{
		
		public AtomicSequenceConverterCompiler():base()
		{
		}
		
		
		
		
		/// <summary>
		/// Leaves one Item on the stack: the converted value, or null when the base yields nothing.
		/// Stack trace for a non-empty base and a non-string converter: [item] → [item, converter]
		/// → [converter, item] → cast → convert gives a ConversionResult → asAtomic gives
		/// [atomicValue].
		/// </summary>
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			Expression baseExp = ((AtomicSequenceConverter) expression).getBaseExpression();
			Converter converter = ((AtomicSequenceConverter) expression).getConverter();
			// The expression may not yet hold a converter, so one is allocated from the
			// configuration for the branch below to test and embed.
			if (converter == null)
			{
				converter = ((AtomicSequenceConverter) expression).allocateConverter(compiler.getConfiguration(), false);
			}
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			// Shared exit for the empty shortcut and the normal conversion path; both reach it
			// with exactly one reference on the stack.
			LabelInfo atomizerExit = methodInfo.newLabel("endASC");
			compiler.compileToItem(baseExp);
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item-Returned");
			// A null test is emitted only when the base may be empty; if its cardinality excludes
			// zero, the item goes straight to conversion.
			if (Cardinality.allowsZero(baseExp.getCardinality()))
			{
				LabelInfo notNull = methodInfo.newLabel("notNullASC");
				// The duplicate is consumed by the null test, so the non-null path continues with
				// the original item; on the null path the item is dropped and a null pushed as the
				// empty result before jumping past the conversion.
				generator.dup();
				generator.ifNonNull(notNull.label());
				generator.pop();
				generator.pushNull();
				generator.goTo(atomizerExit);
				methodInfo.placeLabel(notNull);
			}
			// A string target needs no converter call at runtime: the item's string value is
			// wrapped as a StringValue.
			if (converter is ToStringConverter)
			{
				
				
				generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[]{});
				generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
			}
			else
			{
				
				// Emits code that pushes the compile-time converter; the swap then puts it beneath
				// the item so the instance call gets the converter as receiver and the item as
				// argument.
				ExpressionCompiler.allocateStatic(compiler, converter);
				
				generator.swap();
				// convert takes an AtomicValue, so the item from the base is cast before the call.
				generator.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
				
				generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "convert", new java.lang.Class[]{ClassLiteral<net.sf.saxon.value.AtomicValue>.Value});
				
				// convert returns a ConversionResult; asAtomic turns it into the atomic value that
				// callers of compileToItem expect on the stack.
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.type.ConversionResult>.Value, "asAtomic", new java.lang.Class[]{});
			}
			methodInfo.placeLabel(atomizerExit);
		}
		
		/// <summary>
		/// When the base may be empty, swaps the caller's OnEmpty for an UnwindAndJump to
		/// emptyLabel, so the base's primitive code jumps there on empty instead of reaching the
		/// to-string call; otherwise returns onEmpty unchanged.
		/// </summary>
		private OnEmpty prepareForEmptiness(OnEmpty onEmpty, bool mayBeEmpty, LabelInfo emptyLabel)
		{
			if (mayBeEmpty)
			{
				onEmpty = new UnwindAndJump(emptyLabel);
			}
			return onEmpty;
		}
		
		/// <summary>
		/// Pairs with prepareForEmptiness and takes the caller's original OnEmpty, not the
		/// replacement. The normal path jumps over the emitted block to exitLabel, while the
		/// emptyLabel path pushes the empty result, so both meet at exitLabel with one reference on
		/// the stack.
		/// </summary>
		private void  postpareForEmptiness(OnEmpty onEmpty, Generator generator, GeneratedMethodInfo methodInfo, bool mayBeEmpty, LabelInfo emptyLabel)
		{
			if (mayBeEmpty)
			{
				LabelInfo exitLabel = methodInfo.newLabel("exit");
				generator.goTo(exitLabel);
				methodInfo.placeLabel(emptyLabel);
				if (onEmpty is ReturnEmptyString)
				{
					generator.push("");
				}
				else if (onEmpty is ReturnNull)
				{
					generator.pushNull();
				}
				else
				{
                    // compileToPrimitive clears mayBeEmpty for an UnwindAndJump, so that kind
                    // never gets here; any kind other than the two handled stops compilation with
                    // an AssertionError.
                    throw new java.lang.AssertionError();
				}
				methodInfo.placeLabel(exitLabel);
			}
		}
		
		/// <summary>
		/// For String or CharSequence targets, picks a conversion by the base's primitive type:
		/// integers fitting an int or long, doubles and floats are computed as Java primitives and
		/// formatted with a static to-string method; strings and untypedAtomic need no conversion;
		/// anything else goes through an item and its string value.
		/// </summary>
		public  override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			if (requiredClass == ClassLiteral<string>.Value || requiredClass == ClassLiteral<java.lang.CharSequence>.Value)
			{
				Configuration config = compiler.getConfiguration();
				net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
				Expression baseExp = ((AtomicSequenceConverter) expression).getBaseExpression();
				Generator generator = compiler.getCurrentGenerator();
				GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item");
				ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				
				int primitiveBaseType = baseExp.getItemType().getPrimitiveType();
				OnEmpty oe = onEmpty;
				// A caller's UnwindAndJump is passed straight to the base, so an empty base jumps
				// to the caller's own label. Example: a base allowing zero with onEmpty ReturnNull
				// gives mayBeEmpty true and a handleEmpty label; with UnwindAndJump it gives false
				// and no label.
				bool mayBeEmpty = Cardinality.allowsZero(baseExp.getCardinality()) && !(oe is UnwindAndJump);
				LabelInfo emptyLabel = mayBeEmpty?methodInfo.newLabel("handleEmpty"):null;
				// The int test comes first, so an integer in int range uses Integer.toString, one
				// in long range but not int range uses Long.toString, and any wider integer falls
				// to the generic item branch.
				if (primitiveBaseType == StandardNames.XS_INTEGER && compiler.isInRangeForInt(baseExp))
				{
					oe = prepareForEmptiness(oe, mayBeEmpty, emptyLabel);
					compiler.compileToPrimitive(baseExp, java.lang.Integer.TYPE, oe);
					generator.invokeStaticMethod(ClassLiteral<java.lang.Integer>.Value, "toString", new java.lang.Class[]{java.lang.Integer.TYPE});
					postpareForEmptiness(onEmpty, generator, methodInfo, mayBeEmpty, emptyLabel);
				}
				else if (primitiveBaseType == StandardNames.XS_INTEGER && compiler.isInRangeForLong(baseExp))
				{
					oe = prepareForEmptiness(oe, mayBeEmpty, emptyLabel);
					compiler.compileToPrimitive(baseExp, java.lang.Long.TYPE, oe);
					generator.invokeStaticMethod(ClassLiteral<java.lang.Long>.Value, "toString", new java.lang.Class[]{java.lang.Long.TYPE});
					postpareForEmptiness(onEmpty, generator, methodInfo, mayBeEmpty, emptyLabel);
				}
				else if (primitiveBaseType == StandardNames.XS_DOUBLE)
				{
					oe = prepareForEmptiness(oe, mayBeEmpty, emptyLabel);
					compiler.compileToPrimitive(baseExp, java.lang.Double.TYPE, oe);
					generator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "doubleToString", new java.lang.Class[]{java.lang.Double.TYPE});
					postpareForEmptiness(onEmpty, generator, methodInfo, mayBeEmpty, emptyLabel);
				}
				else if (primitiveBaseType == StandardNames.XS_FLOAT)
				{
					oe = prepareForEmptiness(oe, mayBeEmpty, emptyLabel);
					compiler.compileToPrimitive(baseExp, java.lang.Float.TYPE, oe);
					generator.invokeStaticMethod(ClassLiteral<FloatValue>.Value, "floatToString", new java.lang.Class[]{java.lang.Float.TYPE});
					postpareForEmptiness(onEmpty, generator, methodInfo, mayBeEmpty, emptyLabel);
				}
				else if (primitiveBaseType == StandardNames.XS_STRING || primitiveBaseType == StandardNames.XS_UNTYPED_ATOMIC)
				{
					// The string value is the value itself, so the base is asked for the same
					// target class with the caller's onEmpty, and no conversion code is added.
					compiler.compileToPrimitive(baseExp, requiredClass, onEmpty);
				}
				else
				{
					LabelInfo atomizerExit = methodInfo.newLabel("endASC");
					
					compiler.compileToItem(baseExp);
					ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Item-Returned");
					if (Cardinality.allowsZero(baseExp.getCardinality()))
					{
						LabelInfo notNull = methodInfo.newLabel("notNullASC");
						generator.dup();
						generator.ifNonNull(notNull.label());
						// handleEmptyStringResult, given onEmpty and atomizerExit, deals with the
						// null left on the stack; the non-null path resumes at notNull.
						ExpressionCompiler.handleEmptyStringResult(onEmpty, generator, methodInfo, atomizerExit);
						methodInfo.placeLabel(notNull);
					}
					generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[]{});
					// getStringValueCS already satisfies a CharSequence target; only a String
					// target needs the extra toString.
					if (requiredClass == ClassLiteral<string>.Value)
					{
						generator.invokeInstanceMethod(ClassLiteral<object>.Value, "toString", new java.lang.Class[]{});
					}
					methodInfo.placeLabel(atomizerExit);
				}
			}
			else
			{
				base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
			}
		}
		
		/// <summary>
		/// Leaves an ItemMappingIterator on the stack that wraps the base's iterator and maps each
		/// item. The new, dup, then arguments order matches the constructor call, which consumes
		/// the duplicate and leaves the initialised reference.
		/// </summary>
		public  override void  compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression baseExp = ((AtomicSequenceConverter) expression).getBaseExpression();
			Converter converter = ((AtomicSequenceConverter) expression).getConverter();
			if (converter == null)
			{
				converter = ((AtomicSequenceConverter) expression).allocateConverter(compiler.getConfiguration(), false);
			}
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-Itr");
			
			// Unlike compileToItem, this compares with the shared ToStringConverter.INSTANCE
			// by identity, not by type.
			if (converter == ToStringConverter.INSTANCE)
			{
				
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-string");
				
				
				generator.newInstance(Type.getType(ClassLiteral<ItemMappingIterator>.Value));
				
				generator.dup();
				compiler.compileToIterator(baseExp);
				ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				
				// The static TO_STRING_MAPPER serves as the mapping function, so nothing per
				// expression is embedded for string conversion.
				generator.getStaticField(ClassLiteral<AtomicSequenceConverter>.Value, "TO_STRING_MAPPER", ClassLiteral<ToStringMappingFunction>.Value);
				generator.push(true);
				generator.invokeConstructor(ClassLiteral<ItemMappingIterator>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.ItemMappingFunction>.Value, java.lang.Boolean.TYPE});
			}
			else
			{
				ExpressionCompiler.visitAnnotation(compiler, "AtomicSequenceConverterCompiler-1");
				ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				// Other converters get a mapping function built at compile time around this
				// converter and embedded via allocateStatic as the constructor's second argument.
				AtomicSequenceMappingFunction asmf = new AtomicSequenceConverter.AtomicSequenceMappingFunction();
				asmf.setConverter(converter);
				generator.newInstance(Type.getType(ClassLiteral<ItemMappingIterator>.Value));
				generator.dup();
				compiler.compileToIterator(baseExp);
				ExpressionCompiler.allocateStatic(compiler, asmf);
				generator.push(true);
				generator.invokeConstructor(ClassLiteral<ItemMappingIterator>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.ItemMappingFunction>.Value, java.lang.Boolean.TYPE});
			}
		}
	}
}
