/*
 * Emits JVM bytecode that performs a cast expression at run time. It uses the current Generator
 * for instructions and the current GeneratedMethodInfo for labels and local slots.
 * ConverterCompiler is the base: compileToItem must leave the cast result on the operand stack,
 * while compileToPrimitive refuses by default, so only subclasses that support it produce unboxed
 * values. The nested GenericConverterCompiler handles any CastExpression: it compiles the operand
 * as an item, maps a null (empty) operand to null, and otherwise calls a Saxon Converter, either
 * one fixed at compile time or one looked up from ConversionRules at run time. Its
 * compileToPrimitive reuses compileToItem and then unwraps the result for the requested Java type.
 */
using System.Runtime.CompilerServices;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using javax.xml.transform;
using IKVM.Attributes;
using java.lang;
namespace com.weldelia.bytecode.converter
{
	public abstract class ConverterCompiler : Object
	{
		/// <summary>
		/// Handles a cast whatever its source and target types: when the cast carries no Converter,
		/// the generated code chooses one from the operand's actual primitive type.
		/// </summary>
		public class GenericConverterCompiler : ConverterCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(29)]
			public GenericConverterCompiler()
			{
			}

			[LineNumberTable(new byte[]
			{
				21, 103, 103, 103, 103, 104, 104, 108, 107, 105,
				110, 110, 103, 103, 110, 103, 109, 105, 105, 108,
				110, 105, 102, 110, 109, 104, 105, 119, 103, 127,
				8, 103, 142, 103, 159, 12, 104, 108, 104, 103,
				137, 169, 141, 103, 113, 191, 0, 162, 167, 105,
				159, 0, 107, 142, 151, 105, 105
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[ThrowsAttribute(new global::System.Type[]
			{
				typeof(CannotCompileException)
			})]
			public override void compileToItem(CompilerService compiler, Expression expression)
			{
				// The expression must be a CastExpression; any other type makes this C# cast throw
				// InvalidCastException before any code is emitted.
				CastExpression castExpression = (CastExpression)expression;
				Expression baseExpression = castExpression.getBaseExpression();
				AtomicType targetType = castExpression.getTargetType();
				Converter converter = castExpression.getConverter();
				Generator currentGenerator = compiler.getCurrentGenerator();
				GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
				TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
				ExpressionCompiler.visitAnnotation(compiler, "GenericConverterCompiler-Item");
				ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
				// endCast is where the empty path and the converted path meet, each leaving
				// exactly one reference on the stack; notNull is where conversion of a present
				// value starts.
				LabelInfo labelInfo = currentMethod.newLabel("endCast");
				LabelInfo labelInfo2 = currentMethod.newLabel("notNull");
				// Stack after the operand is [item]; dup gives [item, item] and ifNonNull consumes
				// one copy, so an empty operand (null) is popped, replaced by null and sent
				// straight to endCast, making the cast of an empty value yield null.
				compiler.compileToItem(baseExpression);
				currentGenerator.dup();
				currentGenerator.ifNonNull(labelInfo2.label());
				currentGenerator.pop();
				currentGenerator.push((string)null);
				currentGenerator.goTo(labelInfo);
				currentMethod.placeLabel(labelInfo2);
				// The non-null operand is cast to AtomicValue and kept in a local, since the
				// lookup path needs it twice (getPrimitiveType and convert) and it must be pushed
				// after the converter.
				currentGenerator.checkClass(ClassLiteral<AtomicValue>.Value);
				int local = currentMethod.allocateLocal(ClassLiteral<AtomicValue>.Value);
				currentGenerator.storeLocal(local);
				// No converter was fixed at compile time, so code is emitted that asks
				// ConversionRules for one, keyed on the operand's runtime primitive type and the
				// target type.
				if (converter == null)
				{
					LabelInfo labelInfo3 = currentMethod.newLabel("weHaveAConverter");
					ConversionRules conversionRules = compiler.getConfiguration().getConversionRules();
					ExpressionCompiler.allocateStatic(compiler, conversionRules);
					currentGenerator.loadLocal(local);
					currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new Class[0]);
					ExpressionCompiler.allocateStatic(compiler, targetType);
					// Stack here is [rules, primitiveType, targetType]; getConverter consumes all
					// three and leaves a Converter or null.
					currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionRules>.Value, "getConverter", new Class[]
					{
						ClassLiteral<AtomicType>.Value,
						ClassLiteral<AtomicType>.Value
					});
					// A null converter means this source type cannot be cast to the target; the
					// duplicate is tested, and on null the remaining copy is popped before the
					// error is raised.
					currentGenerator.dup();
					currentGenerator.ifNonNull(labelInfo3.label());
					currentGenerator.pop();
					// The exception is built once during compilation with error code XPTY0004 and
					// the operand as locator, then pushed through allocateStatic and thrown by the
					// generated code.
					XPathException castException = new XPathException("Casting from  to " + targetType + " is not permitted");
					castException.setLocator(baseExpression);
					castException.setErrorCode("XPTY0004");
					ExpressionCompiler.allocateStatic(compiler, castException);
					currentGenerator.throwException();
					currentGenerator.goTo(labelInfo);
					currentMethod.placeLabel(labelInfo3);
					// setNamespaceResolver returns nothing, so the converter is duplicated first;
					// the call consumes the copy and the resolver, leaving the converter on the
					// stack for convert.
					if (((CastExpression)expression).getNamespaceResolver() != null)
					{
						currentGenerator.dup();
						ExpressionCompiler.allocateStatic(compiler, ((CastExpression)expression).getNamespaceResolver());
						currentGenerator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "setNamespaceResolver", new Class[]
						{
							ClassLiteral<NamespaceResolver>.Value
						});
					}
				}
				else
				{
					// A converter known at compile time is pushed directly and no lookup code is
					// emitted.
					ExpressionCompiler.allocateStatic(compiler, converter);
				}
				// Stack is [converter, value]; convert consumes both and leaves a
				// ConversionResult.
				currentGenerator.loadLocal(local);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "convert", new Class[]
				{
					ClassLiteral<AtomicValue>.Value
				});
				// Only a converter known at compile time can be asked isAlwaysSuccessful; then the
				// result is cast straight to AtomicValue. Otherwise asAtomic is called to obtain
				// the AtomicValue from the ConversionResult.
				if (converter != null && converter.isAlwaysSuccessful())
				{
					currentGenerator.checkClass(ClassLiteral<AtomicValue>.Value);
				}
				else
				{
					currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				}
				currentMethod.placeLabel(labelInfo);
				// The local slot is released once all code that reads it has been emitted.
				currentMethod.releaseLocal(local);
			}

			[LineNumberTable(new byte[]
			{
				159, 174, 103, 103, 103, 103, 103, 103, 109, 110,
				107, 104, 135, 112, 107, 118, 107, 155, 104, 107,
				123, 104, 107, 120, 104, 107, 120, 104, 107, 152,
				203
			})]
			[ThrowsAttribute(new global::System.Type[]
			{
				typeof(CannotCompileException)
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
			{
				CastExpression castExpression = (CastExpression)expression;
				Expression baseExpression = castExpression.getBaseExpression();
				AtomicType targetType = castExpression.getTargetType();
			    Converter converter = castExpression.getConverter();
				Generator currentGenerator = compiler.getCurrentGenerator();
				compiler.getCurrentMethod();
				TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
				AtomicType baseType = (AtomicType)baseExpression.getItemType(typeHierarchy);
				ExpressionCompiler.visitAnnotation(compiler, "GenericConverterCompiler-Primitive");
				// The item result is produced first and then unwrapped. For example, requiredClass
				// String gives checkcast StringValue, getStringValueCS, then toString, while
				// CharSequence stops after getStringValueCS.
				compileToItem(compiler, expression);
				targetType.getFingerprint();
				if (requiredClass == ClassLiteral<String>.Value || requiredClass == ClassLiteral<CharSequence>.Value)
				{
					currentGenerator.checkClass(ClassLiteral<StringValue>.Value);
					currentGenerator.invokeInstanceMethod(ClassLiteral<StringValue>.Value, "getStringValueCS", new Class[0]);
					if (requiredClass == ClassLiteral<String>.Value)
					{
						currentGenerator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
					}
				}
				else
				{
					// Each numeric target casts to its value class and calls the NumericValue
					// accessor: float uses getFloatValue, double uses getDoubleValue, long uses
					// longValue.
					if (requiredClass == Float.TYPE)
					{
						currentGenerator.checkClass(ClassLiteral<FloatValue>.Value);
						currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getFloatValue", new Class[0]);
					}
					else
					{
						if (requiredClass == Double.TYPE)
						{
							currentGenerator.checkClass(ClassLiteral<DoubleValue>.Value);
							currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue", new Class[0]);
						}
						else
						{
							if (requiredClass == Integer.TYPE)
							{
								currentGenerator.checkClass(ClassLiteral<IntegerValue>.Value);
								currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue", new Class[0]);
							}
							else
							{
								if (requiredClass == Long.TYPE)
								{
									currentGenerator.checkClass(ClassLiteral<Int64Value>.Value);
									currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue", new Class[0]);
								}
								else
								{
									// Any other required class gets CannotCompileException, the
									// same signal the base class gives when primitive compilation
									// is unsupported.
									throw new CannotCompileException();
								}
							}
						}
					}
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 162, 230, 73
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConverterCompiler()
		{
		}

		/// <summary>
		/// Implementations emit code that leaves the cast result as an item reference on the
		/// operand stack.
		/// </summary>
		[ThrowsAttribute(new global::System.Type[]
		{
			typeof(CannotCompileException)
		})]
		public abstract void compileToItem(CompilerService cs, Expression e);

		[LineNumberTable(26)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new global::System.Type[]
		{
			typeof(CannotCompileException)
		})]
		public virtual void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			throw new CannotCompileException();
		}
	}
}
