/*
 * A singleton MessageBuilder whose buildMessage does nothing; KeyFnCompiler passes it after it has
 * already left the message string on the operand stack.
 */
using System;
using IKVM.Runtime;
using java.lang;

namespace com.weldelia.bytecode.util
{
	public class MessageFromStack : java.lang.Object, com.weldelia.bytecode.util.MessageBuilder
	{
		private static com.weldelia.bytecode.util.MessageFromStack THE_INSTANCE;

		public static com.weldelia.bytecode.util.MessageFromStack getInstance()
		{
			return THE_INSTANCE;
		}

		private MessageFromStack()
		{
		}

		public virtual void buildMessage()
		{
		}

		static MessageFromStack()
		{
			THE_INSTANCE = new com.weldelia.bytecode.util.MessageFromStack();
		}
	}
}
