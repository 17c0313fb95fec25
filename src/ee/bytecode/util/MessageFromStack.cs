/*
 * Shared singleton MessageBuilder whose generateErrorMessage emits no instructions. By contrast,
 * MessageTemplate pushes a template and calls a formatting method.
 */
#pragma warning disable 109

using System;
namespace com.weldelia.ee.bytecode.util
{
	public class MessageFromStack : global::java.lang.Object, MessageBuilder
	{
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}
		/// <summary>
		/// Built once by the static constructor; getInstance hands out this one object.
		/// </summary>
		private static global::com.weldelia.ee.bytecode.util.MessageFromStack THE_INSTANCE;
		
		public static global::com.weldelia.ee.bytecode.util.MessageFromStack getInstance()
		{
			return THE_INSTANCE;
		}
		
		/// <summary>
		/// The constructor is private, so the static constructor creates the only instance.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
		159, 156, 104})]
		private MessageFromStack()
		{
		}
		
		/// <summary>
		/// Emits nothing, so the operand stack is left exactly as the caller had it.
		/// </summary>
		public virtual void generateErrorMessage()
		{
		}
		[global::IKVM.Attributes.LineNumberTable(8)]
		static MessageFromStack()
		{
			global::com.weldelia.ee.bytecode.util.MessageFromStack.THE_INSTANCE = new global::com.weldelia.ee.bytecode.util.MessageFromStack();
		}
	}
}
