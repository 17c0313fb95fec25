/*
 * Generates bytecode for concat() that appends each argument's string value into one
 * FastStringBuffer held in a local and leaves the condensed result on the stack. Arguments
 * statically known to be exactly one string are compiled straight to a CharSequence and appended.
 * Other arguments are evaluated as an atomic item into a shared local, skipped when null, and
 * appended through their string value. The result is turned into a String only when the caller
 * asks for that class.
 */
using System;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;
namespace com.weldelia.ee.bytecode
{
	
	/// <summary>
	/// Compiler for the concat() function. This class is also used as the superclass
	/// for other compilers that pass an argument or arguments to concat(). The code is
	/// slightly complicated by the effort to write the concatenated strings directly
	/// into a StringBuffer where possible, so the argument is not first converted to a
	/// string.
	/// </summary>
	
	public class ConcatCompiler:ToStringCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ConcatCompiler():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void  compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			net.sf.saxon.Configuration config = compiler.getConfiguration();
			net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			SystemFunctionCall fc = (SystemFunctionCall) expression;
			int nArgs = fc.getArity();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Concat-item");
			int itemVar = methodInfo.allocateLocal(ClassLiteral<AtomicValue>.Value);
			int bufferVar = methodInfo.allocateLocal(ClassLiteral<FastStringBuffer>.Value);
			// A new buffer is created on each evaluation, with 64 passed to its int constructor.
			gen.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<FastStringBuffer>.Value));
			gen.dup();
			gen.push(64);
			gen.invokeConstructor(ClassLiteral<FastStringBuffer>.Value, new java.lang.Class[]{java.lang.Integer.TYPE});
			gen.storeLocal(bufferVar);
			for (int i = 0; i < nArgs; i++)
			{
				net.sf.saxon.type.ItemType itemTypeOfArg = fc.getArg(i).getItemType();
				int card = fc.getArg(i).getCardinality();
				// This test is made at compile time for each argument. For concat("a", $x, 3), "a"
				// takes the direct path, while $x and 3 take the item path, and 3 appends "3".
				if (th.isSubType(itemTypeOfArg, net.sf.saxon.type.BuiltInAtomicType.STRING) && card == StaticProperty.ALLOWS_ONE)
				{
					// just evaluate it as a string, which can be efficiently copied into the destination string-buffer
					gen.loadLocal(bufferVar);
					compiler.compileToPrimitive(fc.getArg(i), ClassLiteral<java.lang.CharSequence>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
					gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
				}
				else
				{
					compiler.compileToItem(fc.getArg(i));
					// itemVar is shared by all arguments; each value is appended before the next
					// argument overwrites it.
					gen.checkClass(ClassLiteral<AtomicValue>.Value);
					gen.storeLocal(itemVar);
					com.weldelia.ee.bytecode.util.LabelInfo notNullCc = null;
					// The null check is generated only when the static cardinality allows an empty
					// sequence or the argument is a local variable reference. An empty argument
					// then appends nothing, so concat("a", (), "b") yields "ab".
					if ((net.sf.saxon.value.Cardinality.allowsZero(card)) || (fc.getArg(i) is net.sf.saxon.expr.LocalVariableReference))
					{
						notNullCc = methodInfo.newLabel("notNullCc" + i);
						gen.loadLocal(itemVar);
						gen.ifNull(notNullCc.label());
					}
					gen.loadLocal(bufferVar);
					gen.loadLocal(itemVar);
					gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[0]);
					gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
					if (notNullCc != null)
					{
						methodInfo.placeLabel(notNullCc);
					}
				}
			}
			// condense leaves a CharSequence on the stack. The locals can be released now because
			// the result no longer depends on them. A String requirement adds a toString call; for
			// any other required class the CharSequence is left as it is.
			gen.loadLocal(bufferVar);
			gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "condense", new java.lang.Class[0]);
			methodInfo.releaseLocal(itemVar);
			methodInfo.releaseLocal(bufferVar);
			if (requiredClass == ClassLiteral<System.String>.Value)
			{
				gen.invokeInstanceMethod(ClassLiteral<System.Object>.Value, "toString", new java.lang.Class[0]);
			}
		}
	}
}
