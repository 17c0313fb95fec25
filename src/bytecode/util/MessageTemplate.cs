/*
 * Emits code that builds a String made of the prefix, the CharSequence held in a local variable,
 * and the suffix, using a StringBuilder, and leaves the String on the operand stack.
 */
using System;
using System.Runtime.CompilerServices;
using ikvm.@internal;
using java.lang;
using IKVM.Attributes;
namespace com.weldelia.bytecode.util
{
	public class MessageTemplate : System.Object, MessageBuilder
	{
		
		internal Generator generator;
		internal System.String prefixStr = null;
		
		internal System.String suffixStr = null;
		/// <summary>
		/// Index of the local variable whose CharSequence is placed between the prefix and the
		/// suffix.
		/// </summary>
		internal int instanceVar;
		
		[LineNumberTable(new byte[]{ 159, 158, 232, 60, 103, 199, 103, 103, 104, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageTemplate(Generator generator, System.String prefixStr, int instanceVar, System.String suffixStr)
		{
			this.instanceVar = instanceVar;
			this.prefixStr = prefixStr;
			this.suffixStr = suffixStr;
			this.generator = generator;
		}
		
		/// <summary>
		/// The stack holds the StringBuilder throughout: it is constructed with the prefix, the
		/// local's content and then the suffix are appended, and toString leaves one String.
		/// </summary>
		[LineNumberTable(new byte[]{ 159, 166, 117, 107, 113, 126, 113, 127, 4, 113, 127, 4, 123})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  buildMessage()
		{
			((org.objectweb.asm.commons.GeneratorAdapter) generator).newInstance(org.objectweb.asm.Type.getType(ClassLiteral<java.lang.StringBuilder>.Value));
			generator.dup();
			generator.push(prefixStr);
			generator.invokeConstructor(ClassLiteral<java.lang.StringBuilder>.Value, new java.lang.Class[] { ClassLiteral<System.String>.Value });
			// The local is appended through append(CharSequence), so it must hold a CharSequence
			// when the emitted code runs.
			generator.loadLocal(instanceVar);
			generator.invokeInstanceMethod(ClassLiteral<java.lang.StringBuilder>.Value, "append", new java.lang.Class[] { ClassLiteral<CharSequence>.Value });
			generator.push(suffixStr);
			generator.invokeInstanceMethod(ClassLiteral<java.lang.StringBuilder>.Value, "append", new java.lang.Class[] { ClassLiteral<System.String>.Value });
			generator.invokeInstanceMethod(ClassLiteral<java.lang.StringBuilder>.Value, "toString", new java.lang.Class[] {  });
		}
	}
}
