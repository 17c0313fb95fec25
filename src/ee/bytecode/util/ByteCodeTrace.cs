using IKVM.Attributes;

#pragma warning disable 109, 1591

namespace com.weldelia.ee.bytecode.util
{

	/// <summary>
	/// This class exists is a place where new byte code can be tested in public
	/// void static methods of this class, which can be called repeatedly from the
	/// constructors or methods of the byte code translated classes.
	/// <para>
	/// <b>Instructions For Installation:</b>  See the instructions in the
	/// <seealso cref="ByteCodeTrace#trace(int) trace"/> method below.
	/// </para>
	/// </summary>
	public class ByteCodeTrace
	{

		/// <summary>
		/// NoInlining appears on every member, so each call stays a separate frame at run time.
		/// That keeps these methods available as debugger breakpoint targets and as distinct
		/// entries in stack traces.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(6)]
		public ByteCodeTrace() {
		}

		/// <summary>
		/// Instructions for installation:
		/// <para>
		/// Test code can be added into this class with strong naming ("trace0",
		/// "trace1", "trace2", etc.) to be called by any Java code that is
		/// translated to byte code via ASM.
		/// </para>
		/// <para>
		/// In order to get the code called, in your code add the method in this class to
		/// the byte codes upon which you wish to test the effects of your generated
		/// code.  The instruction sequence is:<br>
		/// 
		/// <code>mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(ByteCodeTrace.class), methodName,
		/// Type.getMethodDescriptor(Type.VOID_TYPE, int-var-opt));</code></br>
		///
		/// Where <i><b>methodName</b></i> is "trace0", or any other method name in
		/// this class, <i><b>int-var-opt</b></i> is either empty, or in the form:
		/// <br>
		/// 
		/// <code>, Type.INT_TYPE</code>
		/// <para>
		/// For example, if you wish to examine the contents of a local variable whose
		/// index in the stack frame is 4, the opcodes would look like:<br>
		/// 
		/// <code>mv.visitVarInsn(Opcodes.ILOAD,4);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(ByteCodeTrace.class), "trace1", Type.getMethodDescriptor(Type.VOID_TYPE, Type.INT_TYPE));</code></br>
		/// </para>
		/// <para>
		/// If you wanted to examine a local variable object zero with no host, you
		/// could code:<br>
		/// 
		/// <code> mv.visitVarInsn(Opcodes.ALOAD, 0);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(ByteCodeTrace.class), "trace2", Type.getMethodDescriptor(Type.VOID_TYPE, Type.getType(Object.class)));</br>
		/// </para>
		/// <para>
		/// at the very start of the method.
		/// </para>
		/// </para>
		/// <para>
		/// And of course you would implement that "trace2" shown above in the
		/// void static methods of this class, which can be called repeatedly from the
		/// constructors or methods of the byte code translated classes.
		/// </para>
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 157, 127, 7 })]
		public static void trace(int n) {
			// Output goes to System.err, not System.out, so trace lines are not mixed into what
			// the translated program writes to standard output. The number is whatever int the
			// generated code pushed, so any value, including negatives, prints as given.
			java.lang.System.err.println(new java.lang.StringBuilder().append("Byte code trace point ").append(n).toString());
		}

		/// <summary>
		/// Method to show trace messages, which can be displayed anywhere in the
		/// code by coding:
		/// <para>
		/// <code> mv.visitLdcInsn("Testing");
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(ByteCodeTrace.class), "showMessage",
		/// Type.getMethodDescriptor(Type.VOID_TYPE,
		/// Type.getType(String.class)));</code>
		/// </para>
		/// 
		/// in any of the code in the body of a method, or constructor, in order to
		/// display the message.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 167, 127, 7 })]
		public static void showMessage(string message) {
			// A null message is appended by Java's StringBuilder as the text "null", so no
			// exception is thrown. Loading the string with LDC before the call is what places it
			// on the stack for this parameter.
			java.lang.System.err.println(new java.lang.StringBuilder().append("Message: ").append(message).toString());
		}

		/// <summary>
		/// Method to examine the value of a local object variable, which can be called
		/// anywhere in the code by coding:
		/// <para>
		/// <code> mv.visitLdcInsn("TestObject");
		/// mv.visitVarInsn(Opcodes.ALOAD, 0);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC, Type.getInternalName(this.getClass()), "showObjectVariable",
		/// Type.getMethodDescriptor(Type.VOID_TYPE, Type.getType(String.class),
		/// Type.getType(Object.class)));</code>
		/// </para>
		/// 
		/// in any of the code in the body of a method, or constructor, in order to
		/// display the name and contents of a local object variable.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 178, 127, 23 })]
		public static void showObjectVariable(string variable, string value) {
			// Unlike the summary's example, which passes an Object descriptor, this takes two
			// strings. The descriptor must use String for both parameters, and the value must
			// already be a string on the operand stack, or the method will not resolve at run
			// time.
			java.lang.System.err.println(new java.lang.StringBuilder().append("Value of variable ").append(variable).append(" = ").append(value).toString());
		}

		/// <summary>
		/// Method to examine the value of a local long variable, which can be
		/// called anywhere in the code by coding:
		/// <para>
		/// <code> mv.visitLdcInsn("TestLong");
		/// mv.visitVarInsn(Opcodes.LLOAD,6);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(this.getClass()), "showLongVariable",
		/// Type.getMethodDescriptor(Type.VOID_TYPE, Type.getType(String.class),
		/// Type.LONG_TYPE)); </code>
		/// </para>
		/// 
		/// in any of the code in the body of a method, or constructor, in order to
		/// display the long value of a local variable whose index on the stack
		/// frame is 6.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 189, 127, 23 })]
		public static void showLongVariable(string variable, long value) {
			// A long takes two local slots, so the LLOAD index names the first of them. The name
			// string must be pushed before the long to match the parameter order (String, long).
			java.lang.System.err.println(new java.lang.StringBuilder().append("Value of variable ").append(variable).append(" = ").append(value).toString());
		}

		/// <summary>
		/// Method to examine the value of a local int variable, which can be called
		/// anywhere in the code by coding:
		/// <para>
		/// <code> mv.visitLdcInsn("TestInt");
		/// mv.visitVarInsn(Opcodes.ILOAD, 5);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(this.getClass()), "showIntVariable",
		/// Type.getMethodDescriptor(Type.VOID_TYPE, Type.getType(String.class),
		/// Type.INT_TYPE));</code>
		/// </para>
		/// 
		/// in any of the code in the body of a method, or constructor, in order to
		/// display the int value of a local variable whose index on the stack frame
		/// is 5.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 8, 127, 23 })]
		public static void showIntVariable(string variable, int value) {
			// The name string is loaded before the int, matching the (String, int) descriptor. The
			// value prints in decimal with a sign.
			java.lang.System.err.println(new java.lang.StringBuilder().append("Value of variable ").append(variable).append(" = ").append(value).toString());
		}

		/// <summary>
		/// Method to examine the value of a local double variable, which can be
		/// called anywhere in the code by coding:
		/// <para>
		/// <code> mv.visitLdcInsn("TestInt");
		/// mv.visitVarInsn(Opcodes.DLOAD, 5);
		/// mv.visitMethodInsn(Opcodes.INVOKESTATIC,
		/// Type.getInternalName(this.getClass()), "showDoubleVariable",
		/// Type.getMethodDescriptor(Type.VOID_TYPE, Type.DOUBLE_TYPE,
		/// Type.getType(String.class)));</code>
		/// </para>
		/// 
		/// in any of the code in the body of a method, or constructor, in order to
		/// display the double value of a local variable whose index on the stack
		/// frame is 5.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 19, 127, 24 })]
		public static void showDoubleVariable(double value, string variable) {
			// The double comes first and the name second, so generated code loads the value and
			// then the name, unlike the other show methods. The descriptor in the summary above
			// lists DOUBLE_TYPE before String to match, while its sample pushes the name first;
			// the pushes must follow this signature or the call fails verification.
			java.lang.System.err.println(new java.lang.StringBuilder().append("Value of variable ").append(variable).append(" = ").append(value).toString());
		}

		/// <summary>
		/// Method to put a debugger breakpoint before any arbitrary section of byte codes
		/// <code>   // 4. thunk.next() returns atomic value
		/// mv.visitVarInsn(ALOAD, 3); // DOC register
		/// mv.visitMethodInsn(INVOKESTATIC, getInternalName(this.getClass()),
		/// "breakpoint", getMethodDescriptor(VOID_TYPE, getType(Object.class)));
		/// mv.visitVarInsn(ALOAD, 0);
		/// new ByteCodeEmitter().emitAscendant("net.sf.saxon.s9api.XdmAtomicValue",
		///    mv);
		/// mv.visitVarInsn(ALOAD, 3); // DOC register
		/// mv.visitInsn(SWAP);
		/// mv.visitMethodInsn(INVOKEVIRTUAL, getInternalName(XPathContextMajor.class),
		///    "setContextDocument", getMethodDescriptor(VOID_TYPE,
		///    getType(net.sf.saxon.om.Item.class)));
		///  </code>
		/// 
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 30, 113 })]
		public static void breakpoint(object obj) {
			// The argument is never read. It only gives a call site where the object on the stack
			// is consumed and a debugger breakpoint can be set, and the printed line shows that
			// the point was reached. The caller loses the reference, so the summary's sample
			// reloads the register afterwards.
			java.lang.System.err.println("Breakpoint");
		}
	}
}
