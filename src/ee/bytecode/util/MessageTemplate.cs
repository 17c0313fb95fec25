/*
 * Builds an error message in generated code by combining a fixed template string with one object.
 * That object comes either from the operand stack or from a local variable.
 */
#pragma warning disable 109

using System;
using ikvm.@internal;
namespace com.weldelia.ee.bytecode.util
{
	public class MessageTemplate : global::java.lang.Object, MessageBuilder
	{
		internal global::com.weldelia.ee.bytecode.util.Generator ga;
		internal string messageTemplate;
		/// <summary>
		/// A value of -1 means the object is already on the operand stack; any other value is the
		/// index of the local variable that holds it.
		/// </summary>
		internal int instanceVar;

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
		159, 163, 232, 53, 231, 76, 103, 103,
		103})]
		public MessageTemplate(global::com.weldelia.ee.bytecode.util.Generator ga, string messageTemplate, int param0)
		{
			this.messageTemplate = null;
			this.messageTemplate = messageTemplate;
			instanceVar = param0;
			this.ga = ga;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
		159, 170, 113, 105, 141, 145, 127, 14})]
		
		public virtual void generateErrorMessage()
		{
			ga.push(messageTemplate);
			// In the stack case, the stack goes from [obj] to [obj, template], and swap turns it
			// into [template, obj]. This matches the (String, Object) argument order of the call
			// below.
			if (instanceVar == -1)
			{
				ga.swap();
			}
			else
			{
				// Loads the local variable after the template, giving the same [template, obj]
				// order.
				ga.loadLocal(instanceVar);
			}
			ga.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeMessageFromTemplate", new global::java.lang.Class[] { ClassLiteral<string>.Value, ClassLiteral<object>.Value });
		}
	}
}
